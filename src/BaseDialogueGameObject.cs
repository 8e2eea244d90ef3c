/*
 * Common contract for scene objects that run dialogue actions, swap character images and report
 * ongoing actions.
 */
using UnityEngine;

public abstract class BaseDialogueGameObject : MonoBehaviour
{
	public abstract void DoAction(DialogueObjectActionType actionType, string actionValue);

	public abstract void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject go);

	public abstract bool IsActionPlaying();
}
