/*
 * Pooled button for one building skin option. It stores the option, disables the button when the
 * option is locked, and loads the option's sprite from the "commonresources" bundle at native
 * size.
 */
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.UI;

public class UICustomizeBuildingElement : MonoBehaviour, IPoolableObject
{
    public Image mainSprite;
    public Button button;
    public Image checkMark;
    public UICustomizeBuildingWindow uiCustomizeBuildingWindow;
    public BuildingSkinOption SkinOption { get; private set; }

    public void SetSkin(BuildingSkinOption skinOption)
    {
        SkinOption = skinOption;
        // Only the locked status disables the button.
        button.interactable = !(SkinOption.status == Shop.Status.locked);
        mainSprite.sprite =
            MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "Customization",
                SkinOption.UISprite, "png");
        mainSprite.GetComponent<Image>().SetNativeSize();
    }

    public void Reset()
    {

    }

    public void InitPool()
    {

    }
}
