/*
 * Creates an empty level database asset from the Settings menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/LevelDatabase")]
public class LevelDatabase : ScriptableObject
{
}
