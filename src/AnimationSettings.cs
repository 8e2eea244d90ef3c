/*
 * Stores float coefficients for animation, flight and collapse speeds and one end scale in a
 * serializable ScriptableObject. Every field is public and starts at 1, and nothing here reads or
 * combines them.
 */
using UnityEngine;
/// <summary>
/// Settings for animation of all game
/// </summary>
[System.Serializable]
public class AnimationSettings : ScriptableObject
{

    [SerializeField]public float Coefficient_FallingSpeedChip = 1;
    [SerializeField]public float Coefficient_AnimateImpulseSpeed = 1;
    [SerializeField]public float Coefficient_AnimateImpulseLoopSpeed = 1;
    [SerializeField]public float Coefficient_ExplodeSpeed = 1;

    

    /// <summary>
    /// The SerializeField on its own line changes nothing for these public fields, since Unity
    /// already serializes public fields.
    /// </summary>
    [SerializeField]
    public float Coefficient_FadeOutSpeed = 1;
    [SerializeField]
    public float Coefficient_CollectChipFlySpeed = 1;
    [SerializeField]
    public float Coefficient_CollectChipEndScale = 1;
    [SerializeField]
    public float Coefficient_CollectCoinFlySpeed = 1;
    [SerializeField]
    public float Coefficient_SpeedChipConvertRoutineWell = 1;
    [SerializeField]
    public float Coefficient_SpeedSpawnItemRoutine = 1;
    [SerializeField]
    public float Coefficient_SpeedDropBoxChipFly = 1;
    [SerializeField]
    public float Coefficient_SpentEnergyRoutineFlySpeed = 1;
    [SerializeField]
    public float Coefficient_CollapseChipsToBombRoutineSpeed = 1;
    [SerializeField]
    public float Coefficient_CollapsChipsToCubeBombSpeed = 1;
}
