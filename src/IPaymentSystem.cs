using SimpleJSON;

public interface IPaymentSystem
{
    int GetPaymentMethodId();
    void InitializePaymentSystem(IapController iapController);
    void BuyProduct(IAPProduct iapProduct);
    bool IsInitialized();
    IAPProduct CreateProductByStoreData(JSONNode jsonClass);
    IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct);
}
