/*
 * Pairs local store data with a Unity IAP product that can be set but not read back, and reads
 * price and currency from that product.
 */
using UnityEngine.Purchasing;

public class ProductItem
{
    public ProductItem(StoreProductData localProductData)
    {
        _localProductData = localProductData;
    }
    
    private UnityEngine.Purchasing.Product _mobileProductData;
    public UnityEngine.Purchasing.Product MobileProductData
    {
        set { _mobileProductData = value; }
    }

    private StoreProductData _localProductData;
    public StoreProductData LocalProductData
    {
        get { return _localProductData; }
    }

    /// <summary>
    /// MobileProductData must already be set; the decimal localizedPrice is turned into text using
    /// the current culture.
    /// </summary>
    public string GetPrice()
    {
        return _mobileProductData.metadata.localizedPrice.ToString();
    }
    
    public string GetCurrency()
    {
        return _mobileProductData.metadata.isoCurrencyCode;
    }
}
