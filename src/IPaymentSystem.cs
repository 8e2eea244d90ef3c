using SimpleJSON;

/// <summary>
/// Provides ability to initialize a payment system implementation
/// </summary>
public interface IPaymentSystem
{
    /// <summary>
    /// Initialize the implementation by the given IAP controller
    /// </summary>
    void InitializePaymentSystem(IapController iapController);

    /// <summary>
    /// Is the payment system was initialized successfully
    /// </summary>
    bool IsInitialized();

    void BuyProduct(IAPProduct iapProduct);

    bool IsRestorePurchasesRequired();

    void RestorePurchases();

    IAPProduct CreateProductByStoreData(JSONNode jsonClass);

    /// <summary>
    /// Creates IAPProduct by given special offer
    /// </summary>
    IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct);

    int GetPaymentMethodId();
}
