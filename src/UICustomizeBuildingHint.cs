/*
 * Tooltip for a customization element that shows the skin's localized name and either an
 * already-purchased marker or its localized price.
 */
using Assets.Scripts.Core;
using TMPro;
using UnityEngine;

public class UICustomizeBuildingHint : MonoBehaviour
{
    public TMP_Text titleTextElement;
    public TMP_Text priceTextElement;
    public GameObject goAlreadyPurchased;
    public GameObject goPrice;

    public void ShowHint(UICustomizeBuildingElement customizeBuildingElement, bool freeCustomization)
    {
        // With free customization the hint is not shown, and its current state is left unchanged.
        if (freeCustomization)
        {
            return;
        }
        
        gameObject.SetActive(true);
        var skinOption = customizeBuildingElement.SkinOption;

        var skinName = Language.Get(skinOption.Name, "Buildings");
        titleTextElement.text = skinName;
        if (skinOption.Purchased)
        {
            goAlreadyPurchased.SetActive(true);
            goPrice.SetActive(false);
        }
        else
        {
            // The localized format string receives the price as its first argument.
            var priceText = string.Format(Language.Get("Custmoization.PriceFmt", "Common"), skinOption.Price);
            priceTextElement.text = priceText;
            goAlreadyPurchased.SetActive(false);
            goPrice.SetActive(true);
        }
    }

    public void HideHint()
    {
        gameObject.SetActive(false);
    }
}
