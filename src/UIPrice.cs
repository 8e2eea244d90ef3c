/*
 * A UI element that shows a price as a currency icon and an amount on a button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIPrice : MonoBehaviour
{
    public Price price;

    public Image icon;
    public TMP_Text priceText;

    public Button button;

    public void OnOriginSet(Price price)
    {
        Refresh(price);
    }

    public void Refresh(Price price)
    {
        this.price = price;
        // A null price or a value of -1 hides the whole button; any other value, including 0, is
        // shown.
        if (price == null || price.value == -1)
        {
            button.gameObject.SetActive(false);
        }
        else
        {
            button.gameObject.SetActive(true);
            // The icon comes from the currency settings entry whose type matches the price's
            // currency.
            CurrencySettings.CurrencySettingsItem item = ResourceManager.GetCurrencySettings().availableCurrency.Find(x => x.type == price.currencyType);
            icon.sprite = item.sprite;
            priceText.text = price.value.ToString();
        }
    }
}
