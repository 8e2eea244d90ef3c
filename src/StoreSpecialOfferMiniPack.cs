/*
 * A store-bought pack inside a combined offer. It reads its keys and price from JSON the same way
 * a standalone store offer does. It is initialized only once its IAP product is. It counts as sold
 * out once that product appears in the purchase history. Buying and price texts go through
 * IapController's product storage.
 */
using System;
using System.Globalization;
using Assets.Scripts.Core;
using SimpleJSON;

public class StoreSpecialOfferMiniPack : SpecialOfferMiniPack, ISpecialOfferProduct
{
    public string ProductKey { get; set; }
    public string StoreKey { get; set; }
    public string PreviousProductKey { get; set; }
    public float Price { get; set; }

    /// <summary>
    /// The offer version is passed on to the base class to store; this class only adds the store
    /// fields.
    /// </summary>
    protected override void InitByJSON(JSONNode json, int offerVersion)
    {
        base.InitByJSON(json, offerVersion);

        ProductKey = (string)json["productKey"]["key"];
        StoreKey = (string)json["productKey"][ConstantsNetwork.GetPlatformType()];
        PreviousProductKey = (string)json["previousProductKey"]["key"];
        // The price string is parsed with the invariant culture, so a dot is always the decimal
        // separator.
        Price = Convert.ToSingle((string)json["productKey"]["$" + ConstantsNetwork.GetPlatformType()], CultureInfo.InvariantCulture);
    }

    public override bool IsInitialized()
    {
        return GetIAPProduct().IsProductInitialized();
    }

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
    /// Any purchase of the product marks the pack sold out; a pack is not limited to one-time
    /// offers.
    /// </summary>
    public override bool IsSoldOut()
    {
        return MonoSingleton<StorageController>.Instance.IAPHistory.IsProductPurchased(GetIAPProduct());
    }

    public IAPProduct GetIAPProduct()
    {
        string productKey = GetProductKey();
        return MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(productKey);
    }

    /// <summary>
    /// Used only for the crossed-out old price text.
    /// </summary>
    private IAPProduct GetPreviousIAPProduct()
    {
        string previousProductKey = PreviousProductKey;
        return MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(previousProductKey);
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
