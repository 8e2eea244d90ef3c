/*
 * A special offer sold through the in-app store. It reads its product key, store key,
 * previous-product key and USD price from JSON. It looks up both IAP products through
 * IapController to build old and new price texts and to buy. It counts as available only when the
 * payment system and its product are initialized, and, for one-time offers, when the product has
 * not been bought.
 */
using System;
using System.Globalization;
using Assets.Scripts.Core;
using SimpleJSON;

/// <summary>
/// The product interface returns the same ProductKey as both the product key and the history key.
/// </summary>
public class StoreSpecialOffer : SpecialOffer, ISpecialOfferProduct
{
    public string ProductKey { get; set; }
    public string StoreKey { get; set; }
    public string PreviousProductKey { get; set; }
    public float Price { get; set; }

    protected override void InitByJSON(JSONNode json)
    {
        base.InitByJSON(json);

        ProductKey = (string)json["productKey"]["key"];
        // The store key and the price entry are chosen by platform. The price sits under the
        // platform name prefixed with "$".
        StoreKey = (string)json["productKey"][ConstantsNetwork.GetPlatformType()];
        PreviousProductKey = (string)json["previousProductKey"]["key"];
        // The invariant culture makes "0.99" parse as 0.99 on any device locale.
        Price = Convert.ToSingle((string)json["productKey"]["$" + ConstantsNetwork.GetPlatformType()], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Joins the price and currency of the product being replaced. If GetPrice returns "4.99" and
    /// GetCurrency returns "USD", the text is "4.99 USD".
    /// </summary>
    public override string GetLocalizedOldPriceText()
    {
        IAPProduct product = GetPreviousIAPProduct();
        string fullPrice = product.GetPrice();
        string currency = product.GetCurrency();
        return string.Format("{0} {1}", fullPrice, currency);
    }

    public override string GetLocalizedNewPriceText()
    {
        IAPProduct product = GetIAPProduct();
        string fullPrice = product.GetPrice();
        string currency = product.GetCurrency();
        return string.Format("{0} {1}", fullPrice, currency);
    }

    public override void Use()
    {
        IAPProduct product = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(GetProductKey());
        MonoSingleton<IapController>.Instance.BuyProductID(product);
    }

    /// <summary>
    /// The checks run in order. The product is not queried until IapController reports it is
    /// initialized.
    /// </summary>
    public override bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        if (!base.IsAvailableOnLocation(location))
        {
            return false;
        }
        
        if (!MonoSingleton<IapController>.Instance.IsInitialized())
        {
            return false;
        }

        if (!GetIAPProduct().IsProductInitialized())
        {
            return false;
        }

        // A one-time offer disappears once its product is recorded as purchased.
        if (OneTimePurchase && MonoSingleton<StorageController>.Instance.IAPHistory.IsProductPurchased(GetIAPProduct()))
        {
            return false;
        }

        return true;
    }

    public IAPProduct GetPreviousIAPProduct()
    {
        string previousProductKey = PreviousProductKey;
        return MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(previousProductKey);
    }

    public IAPProduct GetIAPProduct()
    {
        string productKey = GetProductKey();
        return MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(productKey);
    }

    public string GetProductKey()
    {
        return ProductKey;
    }

    public RewardsList GetRewardList()
    {
        return RewardsList;
    }

    public float GetUSDPrice()
    {
        return Price;
    }

    public string GetMobileStoreKey()
    {
        return StoreKey;
    }

    public string GetHistoryKey()
    {
        return ProductKey;
    }

    public int GetOfferVersion()
    {
        return OfferVersion;
    }

    public string GetPreviousProductKey()
    {
        return PreviousProductKey;
    }
}
