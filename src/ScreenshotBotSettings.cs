/*
 * Asset holding screenshot bot options: the capture path format, the levels XML, the delay between
 * shots and a random seed, where -1 leaves randomness unseeded.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName="Settings/ScreenshotBot")]
public class ScreenshotBotSettings : ScriptableObject
{
    [SerializeField] private bool isOn;
    public string path;
    public TextAsset match3LevelsXml;
    public float delayBetweenScreens = 10f;
    [Tooltip("-1 is Random")]
    public int randomSeed = -1;

    public bool IsOn
    {
        get { return false; }
    }
}
