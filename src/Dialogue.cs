/*
 * Asset that holds one dialogue as an array of stages.
 */
using UnityEngine;

public class Dialogue: ScriptableObject
{
    public DialogueStage[] stages;
}
