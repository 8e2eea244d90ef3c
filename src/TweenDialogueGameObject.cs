/*
 * Defines the contract dialogue characters expose and a RectTransform implementation that animates
 * them with DOTween. Actions slide the object between configured anchored positions and scale it
 * down when passive. The move tween of the latest action is kept so callers can poll whether it is
 * still playing. Character art is swapped by instantiating a prefab under a root transform.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// Common contract for dialogue characters: callers issue actions, swap the art and can poll
/// IsActionPlaying.
/// </summary>
public abstract class BaseDialogueGameObject : MonoBehaviour
{
    public abstract void DoAction(DialogueObjectActionType actionType, string actionValue);

    public abstract void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject prefab);

    /// <summary>
    /// Is action for playing.
    /// </summary>
    public abstract bool IsActionPlaying();
}

public class TweenDialogueGameObject : BaseDialogueGameObject
{
    public RectTransform imagePrefabRoot;

    public Vector2 hiddenPosition;
    public Vector2 defaultPosition;
    public Vector2 activeDialoguePosition;
    public Vector2 passiveDialoguePosition;
    public float showHideDuration;
    public float activePassiveDuration;
    public float passiveScale;

    private RectTransform _rectTransform;
    /// <summary>
    /// Only the position tween is stored; the scale tween of MakeActive or MakePassive runs for the
    /// same duration but is not tracked.
    /// </summary>
    private Tween _lastTween;
    private GameObject _goCharacterImage;

    public override void DoAction(DialogueObjectActionType actionType, string actionValue)
    {
        // Actions without a case yield null here, so IsActionPlaying then returns false.
        _lastTween = GetTweenAction(actionType);
    }

    public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject prefab)
    {
        if (_goCharacterImage != null)
        {
            Destroy(_goCharacterImage);
        }

        // A null prefab just clears the current image.
        if (prefab == null) return;

        _goCharacterImage = Instantiate(prefab);

        if (_goCharacterImage != null)
        {
            _goCharacterImage.transform.SetParent(imagePrefabRoot, false);
            SetCharacterImageDirty();
        }
    }

    public override bool IsActionPlaying()
    {
        return _lastTween != null && _lastTween.IsPlaying();
    }

    private Tweener GetTweenAction(DialogueObjectActionType actionType)
    {
        // Fetched on every call, so the tween helpers below work even when no earlier action has
        // run.
        _rectTransform = transform as RectTransform;

        switch (actionType)
        {
            case DialogueObjectActionType.Show:
                // Show first snaps to the hidden position at full scale, so every show slides in
                // from the same place.
                _rectTransform.localScale = Vector3.one;
                _rectTransform.anchoredPosition = hiddenPosition;
                return MoveToPosition(defaultPosition, showHideDuration);
            case DialogueObjectActionType.Hide:
                return MoveToPosition(hiddenPosition, showHideDuration);
            case DialogueObjectActionType.MakeActive:
                Scale(1f, activePassiveDuration);
                return MoveToPosition(activeDialoguePosition, activePassiveDuration);
            case DialogueObjectActionType.MakePassive:
                // Scales x and y to passiveScale and keeps z at 1; e.g. 0.8 shrinks the character
                // to 80 percent.
                Scale(passiveScale, activePassiveDuration);
                return MoveToPosition(passiveDialoguePosition, activePassiveDuration);
        }

        return null;
    }

    private Tweener MoveToPosition(Vector2 targetPosition, float tweenDuration)
    {
        // Tweens anchoredPosition through getter and setter delegates, not the world position.
        return DOTween.To(()=> _rectTransform.anchoredPosition, x=> _rectTransform.anchoredPosition = x, targetPosition, tweenDuration);
    }

    private void Scale(float scaleValue, float tweenDuration)
    {
        _rectTransform.DOScale(new Vector3(scaleValue, scaleValue, 1f), tweenDuration);
    }

    private void SetCharacterImageDirty()
    {
        // Turning the root off and on runs OnDisable and OnEnable under it, which refreshes the UI
        // below it with the new child.
        imagePrefabRoot.gameObject.SetActive(false);
        imagePrefabRoot.gameObject.SetActive(true);
    }
}
