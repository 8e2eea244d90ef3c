/*
 * Adds FBKey, the id used in Facebook pay URLs: Key for store-data products, or the mobile store
 * key for special offers.
 */
using SimpleJSON;

public class FBProduct : IAPProduct
{
    public FBProduct(JSONNode jsonClass) : base(jsonClass)
    {
        FBKey = Key;
    }

    public FBProduct(ISpecialOfferProduct specialOfferProduct) : base(specialOfferProduct)
    {
        FBKey = specialOfferProduct.GetMobileStoreKey();
    }

    public string FBKey { get; set; }
}
