/*
 * Shows one store product: an icon sprite chosen by product key, the coin amount, and either the
 * price text or a discount panel, and it buys on click. It repeats the special-offer logic of the
 * pack view, but it sets a sprite instead of cloning a prefab and never hides itself.
 */
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIProduct : UIObject<IAPProduct>
{
    public Image iconImage;
    public TMP_Text coinsTextElement;
    public TMP_Text priceTextElement;
    public Sprite[] icons;
    [SerializeField] private UIProductDiscount _productDiscount = null;

    private StoreSpecialOffer _storeSpecialOffer = null;

    protected override void OnOriginSet()
    {
        // If no sprite is named after the key, the icon sprite is left null.
        iconImage.sprite = icons.FirstOrDefault(s => s.name == Origin.Key);
        // Spaces are used as group separators and no decimals are shown, so 1500 coins shows as "1
        // 500".
        var format = new NumberFormatInfo { NumberGroupSeparator = " " };
        coinsTextElement.text = Origin.RewardsList.GetCoinsReward().GetAmount().ToString("N0", format);
        var price = Origin.GetPrice() + " ";
        var currency = Origin.GetCurrency();
        priceTextElement.text = price + currency;
        _storeSpecialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetBankSpecialOffer(Origin.Key);
        UpdateDiscount();

    }

    public void OnButtonClick()
    {
        // The offer was captured when the origin was set. When one exists, its product key selects
        // which product is bought instead of this one.
        if(_storeSpecialOffer !=null)
        {
            IAPProduct buyingProduct = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(_storeSpecialOffer.GetProductKey());
            MonoSingleton<IapController>.Instance.BuyProductID(buyingProduct);
        }
        else
        {
            MonoSingleton<IapController>.Instance.BuyProductID(Origin);
        }
    }

    private void UpdateDiscount()
    {
        StoreSpecialOffer specialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetBankSpecialOffer(Origin.Key);
        if (specialOffer != null)
        {
            _productDiscount.gameObject.SetActive(true);
            _productDiscount.SetDiscount(specialOffer);

            priceTextElement.gameObject.SetActive(false);
        }
        else
        {
            _productDiscount.gameObject.SetActive(false);

            priceTextElement.gameObject.SetActive(true);
        }
    }
    
}
