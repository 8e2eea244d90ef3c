/*
 * Base for building transition effects: PlayAnimation runs the effect, and ShouldPlay matches it
 * to a transition type, target state and optional skin name.
 */
using UnityEngine;

public abstract class BuildingTransitionAnimation : MonoBehaviour
{
	public BuildingTransitionType targetType;
	public Building.State targetState;
	public string targetSkinName;

	public abstract void PlayAnimation();

	public virtual bool ShouldPlay(BuildingTransitionType type, Building.State newState, string newSkinName)
	{
        if (this.targetType != type)
            return false;

        if (this.targetState != newState)
            return false;   

        // An empty targetSkinName matches any skin; otherwise the names must be equal.
        if (!string.IsNullOrEmpty(this.targetSkinName) && this.targetSkinName != newSkinName)
            return false;      

        return string.IsNullOrEmpty(this.targetSkinName) || this.targetSkinName.Equals(newSkinName);
	}
}
