/*
 * Holds the product data types and the in-memory catalog. IAPProduct carries a key, rewards and a
 * USD price, taken either from store JSON or from a special offer. IAPMobileProduct adds Google
 * Play and iOS ids and prefers the live store price once MobileProductData is set.
 * IAPProductsStorage indexes products by Key and keeps bank products in insertion order.
 * IAPInternal builds internal transaction ids and keeps them in PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine.Purchasing;

public class StoreProductData
{
	public string ProductKey;
	public string GpKey;
	public string IosKey;

	public ProductType ProductType;
	public RewardsList RewardsList;
	public float Price;
}


public class IAPInternal
{
    /// <summary>
    /// Builds "gp.&lt;productKey&gt;.&lt;actual id&gt;.&lt;time in ms&gt;" and saves it under
    /// "txn.&lt;productKey&gt;". A later call for the same key overwrites the saved value, so only
    /// the latest id per key is kept.
    /// </summary>
    public string GenerateInternalId(string productKey)
    {
        string internalId = string.Format("{0}.{1}.{2}.{3}", GetStoreId(), productKey, GameServer.Instance.GetActualId,
            DateTimeUtils.GetCurrentTimeInMs());
        UnityEngine.PlayerPrefs.SetString("txn." + productKey, internalId);
        UnityEngine.PlayerPrefs.Save();
        return internalId;
    }

    public string GetInternalId(string productKey)
    {
        // A missing PlayerPrefs key returns an empty string, which triggers generation of a new
        // id.
        var internalId = UnityEngine.PlayerPrefs.GetString("txn." + productKey);
        if (string.IsNullOrEmpty(internalId))
        {
            internalId = GenerateInternalId(productKey);
        }
        return internalId;
    }

    /// <summary>
    /// Always "gp", whichever payment system is in use.
    /// </summary>
    private string GetStoreId()
    {
        return "gp";
    }
}


public class IAPMobileProduct : IAPProduct 
{
    public IAPMobileProduct(JSONNode jsonClass) : base(jsonClass)
    {
        GPKey = jsonClass["gpProductId"];
        IOSKey = jsonClass["iosProductId"];

        // An unknown or missing productType matches no case and leaves ProductType at its default
        // value.
        var type = (string)jsonClass["productType"];
        switch (type) {
            case "consumable":
                ProductType = ProductType.Consumable;
                break;
            case "nonconsumable":
                ProductType = ProductType.NonConsumable;
                break;
            case "subscription":
                ProductType = ProductType.Subscription;
                break;
        }

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            UnityEngine.Debug.Log(string.Format("key: '{0}' gpId: '{1}'", Key, GPKey));
        }
    }

    public IAPMobileProduct(ISpecialOfferProduct specialOfferProduct) : base(specialOfferProduct)
    {
        // Special-offer products get only the Google Play key, no iOS key, and are always
        // consumable.
        GPKey = specialOfferProduct.GetMobileStoreKey();
        ProductType = ProductType.Consumable;
    }

    public string GPKey { get; private set; }
    public string IOSKey { get; private set; }
    public ProductType ProductType { get; private set; }
    /// <summary>
    /// Set from outside once the store returns product data; until then, GetPrice and GetCurrency
    /// fall back to the base USD values.
    /// </summary>
    public Product MobileProductData { get; set; }

    public override bool IsProductInitialized()
    {
        return MobileProductData != null;
    }

    public override string GetPrice()
    {
        return IsProductInitialized() ? MobileProductData.metadata.localizedPrice.ToString() : base.GetPrice();
    }

    public override string GetCurrency()
    {
        return IsProductInitialized() ? MobileProductData.metadata.isoCurrencyCode : base.GetCurrency();
    }
}

public class IAPPendingItem
{
    public Product Product { get; set; } 
    public string Payload { get; set; }
    public DepositDTO DepositData { get; set; }
}


public class IAPProduct
{
    public IAPProduct(JSONNode jsonClass)
    {
        Key = jsonClass["productKey"];
        // Store products use Key as their history key; special offers provide a separate one.
        HistoryKey = Key;
        RewardsList = new RewardsList(jsonClass["rewards"].AsArray);
        PriceUSD = jsonClass["price"].AsFloat;
        IsOfferProduct = false;
    }

    public IAPProduct(ISpecialOfferProduct specialOfferProduct)
    {
        Key = specialOfferProduct.GetProductKey();
        HistoryKey = specialOfferProduct.GetHistoryKey();
        RewardsList = specialOfferProduct.GetRewardList();
        PriceUSD = specialOfferProduct.GetUSDPrice();
        OfferVersion = specialOfferProduct.GetOfferVersion();
        PreviousKey = specialOfferProduct.GetPreviousProductKey();
        IsOfferProduct = true;
    }

    public string Key { get; private set; }
    public string HistoryKey { get; private set; }
    public RewardsList RewardsList { get; private set; }
    public float PriceUSD { get; private set; }
    /// <summary>
    /// Stays 0 for store-data products; only special offers set it.
    /// </summary>
    public int OfferVersion { get; private set; }
    public bool IsOfferProduct { get; private set; }

    public string PreviousKey { get; private set; }

    public virtual bool IsProductInitialized()
    {
        return true;
    }

    public virtual string GetPrice()
    {
        return PriceUSD.ToString();
    }

    public virtual string GetCurrency()
    {
        return "USD";
    }

    public int GetTotalCoinsValue()
    {
        var payRewards = RewardsList.GetCoinsReward();
        // Returns 0 when the rewards contain no coins reward.
        return payRewards == null ? 0 : payRewards.GetAmount();
    }
}


public class IAPProductsStorage
{
    /// <summary>
    /// Keyed by product Key; the first product added with a given key wins.
    /// </summary>
    private readonly Dictionary<string, IAPProduct> _dict = new Dictionary<string, IAPProduct>();
    private readonly List<IAPProduct> _bankProducts = new List<IAPProduct>();

    public void AddBankProduct(IAPProduct iapProduct)
    {
        AddNewProductItem(iapProduct);
        // Appended even when the key was already in _dict, so the bank list can hold a product
        // that the dictionary does not.
        _bankProducts.Add(iapProduct);
    }
    public void AddSpecialOfferProduct(IAPProduct iapProduct)
    {
        AddNewProductItem(iapProduct);
    }

    public IAPProduct GetItemByProductKey(string productKey)
    {
        if (_dict.ContainsKey(productKey))
        {
            return _dict[productKey];
        }
        return null;
    }

    public List<IAPProduct> GetBankProducts()
    {
        // Returns the live list itself, so callers that modify it change the storage.
        return _bankProducts;
    }

    public IEnumerable<IAPProduct> GetProducts()
    {
        return _dict.Values;
    }

    private void AddNewProductItem(IAPProduct iapProduct)
    {
        string productKey = iapProduct.Key;
        if (_dict.ContainsKey(productKey))
        {
            return;
        }
        _dict.Add(productKey, iapProduct);
    }

    public FBProduct GetFbProductByFBKey(string fbKey)
    {
        // Scans every stored product and returns the first FBProduct whose FBKey matches, or null
        // when none matches.
        return _dict.Values.Where(x => x is FBProduct).FirstOrDefault(x => string.Compare((x as FBProduct).FBKey, fbKey) == 0) as FBProduct;
    }
}
