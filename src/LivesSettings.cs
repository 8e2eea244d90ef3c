/*
 * Asset holding the lives icon sprite, created from the Lives/Create settings menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lives/Create settings")]
public class LivesSettings : ScriptableObject
{
    public Sprite icon;
}
