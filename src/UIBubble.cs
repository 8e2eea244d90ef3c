/*
 * Speech bubble tied to a character on the map. Show sets the character's transform and dialogue
 * offset as the target, lets a subclass fill the text, shows the character's spots and activates
 * itself. Each LateUpdate compares the bubble's position with the target's screen point and shows
 * the spots only while the two stay within distToSpots.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;


public class UIBubble : UIMapAttachedElement {

    public UIDialogueBubbleCharacterPoints bubbleSpots;

    public float distToSpots = 1f;

    private Transform _characterTransform;


    public void Show(CharacterSystem.BaseCharacter baseCharacterController, string text)
    {
        // Only a main character's bubble uses the borders rect.
        _useBordersRect = baseCharacterController.CharacterAI.MainCharacter;
        _characterTransform = baseCharacterController.transform;

        SetTarget(baseCharacterController.transform, baseCharacterController.dialogueOffset);

        SetData(text);

        bubbleSpots.Show(baseCharacterController);

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        _characterTransform = null;
        bubbleSpots.Hide();
        gameObject.SetActive(false);
        // Parking the hidden bubble far off screen keeps its old position from showing when it is
        // reused.
        transform.position = new Vector3(-1000f, -1000f);
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
        RectTransform rectTransform = transform as RectTransform;
        var pos = _cachedCameraController.MainCamera.WorldToScreenPoint(GetMapPosition());
        // Squared lengths avoid a square root: with distToSpots 1, spots show while the squared
        // gap is at most 1.
        float sqrMagnitude = ((Vector2)rectTransform.position - (Vector2)pos).sqrMagnitude;
        if (sqrMagnitude > distToSpots * distToSpots)
            bubbleSpots.EnableSpots(false);
        else
            bubbleSpots.EnableSpots(true);
    }

    #region VIRTUAL
    /// <summary>
    /// Empty here; subclasses put the text into their own elements.
    /// </summary>
    public virtual void SetData(string text)
    {
    }
    #endregion
}
