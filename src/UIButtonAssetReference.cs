/*
 * Loads the highlighted, pressed and disabled sprites from three separate references into the
 * Button on the same GameObject; the main reference is not used here.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonAssetReference : BaseAssetReference
{
    public RefInfo HighLightedSpriteInfo;
    public RefInfo PressedSpriteInfo;
    public RefInfo DisabledSpriteInfo;

    public override BaseAssetReference.AssetType GetAssetType()
    {
        return AssetType.Sprite;
    }

    public override void LoadObject()
    {

        Button targetButton = GetComponent<Button>();
        if (targetButton == null)
        {
            Debug.LogError("button component is null");
            return;
        }

        // SpriteState is a struct, so the copy is edited and then assigned back for the change to
        // take effect.
        SpriteState spriteState = targetButton.spriteState;

        Sprite highlightSprite = GetAssetObject<Sprite>(HighLightedSpriteInfo);
        // A reference that resolves to null leaves that state's current sprite unchanged.
        if (highlightSprite != null)
        {
            spriteState.highlightedSprite = highlightSprite;
        }

        Sprite pressedSprite = GetAssetObject<Sprite>(PressedSpriteInfo);
        if (pressedSprite != null)
        {
            spriteState.pressedSprite = pressedSprite;
        }

        Sprite disabledSprite = GetAssetObject<Sprite>(DisabledSpriteInfo);
        if (disabledSprite != null)
        {
            spriteState.disabledSprite = disabledSprite;
        }
        targetButton.spriteState = spriteState;
    }

    public override bool NeedLoad()
    {
        return true;
    }
}
