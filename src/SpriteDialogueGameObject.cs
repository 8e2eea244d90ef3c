/*
 * Extends the tweened dialogue character by tinting its images: shown or active characters fade to
 * white, passive ones fade to the configured colour over the configured duration, alongside the
 * base class's tweens.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using ShortcutExtensions46 = DG.Tweening.ShortcutExtensions46;

public class SpriteDialogueGameObject : TweenDialogueGameObject
{
    [SerializeField]
    private Color _fadeColor;

    [SerializeField]
    private float _duration;

    /// <summary>
    /// Starts empty, so DoAction changes no colours until a character sprite has been loaded.
    /// </summary>
    private Image[] _images = new Image[0];

    public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject prefab)
    {
        base.ChangeCharacterImage(spriteType, prefab);

        if (spriteType == DialogueGameObjectSpriteType.CharacterSprite)
        {
            // Refreshed only for character sprites; other sprite types keep the previous image
            // list.
            _images = GetComponentsInChildren<Image>();
        }
    }

    public override void DoAction(DialogueObjectActionType actionType, string actionValue)
    {
        // The base call starts the position and scale tweens first; Hide leaves the colours
        // unchanged.
        base.DoAction(actionType, actionValue);
        switch (actionType)
        {
            case DialogueObjectActionType.MakeActive:
            case DialogueObjectActionType.Show:
                for (int i = 0; i < _images.Length; i++)
                {
                    ShortcutExtensions46.DOColor(_images[i], Color.white, _duration);
                }
                break;
            case DialogueObjectActionType.MakePassive:
                for (int i = 0; i < _images.Length; i++)
                {
                    ShortcutExtensions46.DOColor(_images[i], _fadeColor, _duration);
                }
                break;
        }
    }
}
