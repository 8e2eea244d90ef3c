/// <summary>
/// Provides information about special offer
/// </summary>
public interface ISpecialOfferProduct
{
    string GetProductKey();

    string GetHistoryKey();

    RewardsList GetRewardList();

    /// <summary>
    /// USD price of the special offer
    /// </summary>
    float GetUSDPrice();

    /// <summary>
    /// Mobile store product code
    /// </summary>
    string GetMobileStoreKey();

    /// <summary>
    /// Product version
    /// </summary>
    int GetOfferVersion();

    IAPProduct GetIAPProduct();

    string GetPreviousProductKey();
}
