/*
 * Serializable, so Unity can store one dialogue stage's sprites, name and text keys.
 */
using System;
using UnityEngine;

[Serializable]
public struct DialogueStage
{
    public Sprite leftSprite;
    public Sprite rightSprite;
    public string characterName;
    public string characterNameKey;
    public string dialogueTextKey;
}
