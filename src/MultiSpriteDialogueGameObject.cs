/*
 * Makes a two-sided character from a front (default) object and a back object. Every action goes
 * to both sides, while an image change goes only to the side its sprite type selects. The
 * character counts as busy while either side is still playing.
 */
using UnityEngine;

public class MultiSpriteDialogueGameObject : BaseDialogueGameObject
{
	public BaseDialogueGameObject defaultDialougeGameObject;
	public BaseDialogueGameObject backDialogueGameObject;
    
    public override void DoAction(DialogueObjectActionType actionType, string actionValue)
    {
		defaultDialougeGameObject.DoAction(actionType, actionValue);
        backDialogueGameObject.DoAction(actionType, actionValue);
        // Moving the object last among its siblings makes Unity UI draw it above them when it
        // becomes active or visible.
        if (actionType == DialogueObjectActionType.MakeActive || actionType == DialogueObjectActionType.VisibilityToTrue)
        {
	        this.transform.SetAsLastSibling();
        }
    }

    public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject go)
    {
        BaseDialogueGameObject baseDialogueGameObject = GetDialogueGameObjectByType(spriteType);

        baseDialogueGameObject.ChangeCharacterImage(spriteType, go);
    }

    public override bool IsActionPlaying()
    {
        return defaultDialougeGameObject.IsActionPlaying() || backDialogueGameObject.IsActionPlaying();
    }

    private BaseDialogueGameObject GetDialogueGameObjectByType(DialogueGameObjectSpriteType type)
    {
        switch (type)
        {
            case DialogueGameObjectSpriteType.BackSprite:
                return backDialogueGameObject;
            // Every sprite type other than BackSprite goes to the front object.
            default:
                return defaultDialougeGameObject;
        }
    }
}
