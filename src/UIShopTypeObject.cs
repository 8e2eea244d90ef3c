/*
 * One shop category entry: it shows the localized category name when its origin is assigned, and
 * OnChoise passes its type and itself to the parent container.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIShopTypeObject : UIObject<ShopType>
{
    public UIShopTypeContainer parentContainer;
    public Image panelImage;
    public TMP_Text text;
    public Button button;
    public void OnChoise()
    {
        parentContainer.OnChoiseShopType(Origin.shopType, this);
    }

    protected override void OnOriginSet()
    {
        text.text = Origin.LocalizedShopTypeName;
    }
}
