/*
 * Singleton that wires up the purchase flow. Init creates the internal-id helper, a Google store
 * payment system and the product storage, then loads bank products through the payment system's
 * factory. InitializePaymentSystem adds special-offer products before initializing the payment
 * system, which calls OnPaymentSystemInitialized back. Every granted product passes through
 * OnProductPurchased, which gives the rewards, reports to the server and records purchase history.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Server;
using DG.Tweening;
using SimpleJSON;
using Assets.Scripts.Core;

public class IapController : MonoSingleton<IapController>
{
    /// <summary>
    /// Static flag set by OnPaymentSystemInitialized; nothing here resets it.
    /// </summary>
    public static bool IsInit = false;

    public IAPProductsStorage ProductsStorage { get; private set; }
    public IPaymentSystem PaymentSystem { get; private set; }
    public bool IsProductsInitialized { get; private set; }
    public IAPInternal Internal { get; private set; }
    public string CurrentSourceID { get; set; }
    public string CurrentSourceTypeID { get; set; }

    public string CurrentItemID { get; set; }

    protected override void Init()
    {
        base.Init();
        Internal = new IAPInternal();
        // Must be assigned before ReadProductsData, because the products are created by the
        // payment system's factory.
        PaymentSystem = new GoogleSStorePaymentSystem();
        ProductsStorage = new IAPProductsStorage();
        ReadProductsData();
    }

    public void InitializePaymentSystem()
    {
        // Runs on every call; a special offer whose key is already stored is ignored by the
        // storage.
        ReadSpecialOffers();
        PaymentSystem.InitializePaymentSystem(this);
    }

    private void ReadProductsData()
    {
        var textAsset = ResourceManager.GetProductData();
        var parsedResult = new JSONNode();
        parsedResult = JSONNode.Parse(textAsset.text);
        // Set before the loop, so it is already true even if the loop throws partway through.
        IsProductsInitialized = true;
        for (int i = 0; i < parsedResult["ProductsData"].Count; ++i)
        {
            var objectOfParse = parsedResult["ProductsData"][i].AsObject;
            var iapProduct = PaymentSystem.CreateProductByStoreData(objectOfParse);
            ProductsStorage.AddBankProduct(iapProduct);
        }
    }

    private void ReadSpecialOffers()
    {
        var specialOfferProducts = GameController.Instance.SpecialOffers.GetSpecialOffersProducts();
        foreach(var specialOfferProduct in specialOfferProducts)
        {
            var iapProduct = PaymentSystem.CreateProductBySpecialOffer(specialOfferProduct);
            ProductsStorage.AddSpecialOfferProduct(iapProduct);
        }
    }

    public bool IsInitialized()
    {
        return PaymentSystem.IsInitialized();
    }

    public void BuyProductID(IAPProduct iapProduct)
    {
		Assets.Scripts.Analytics.AdjustEventsSender.InitiateCheckout();
        Assets.Scripts.Analytics.TrackerEventSender.InitiateCheckout();
        PaymentSystem.BuyProduct(iapProduct);
    }
   
    public void RestorePurchases()
    {
        PaymentSystem.RestorePurchases();
    }

    public void OnPaymentSystemInitialized()
    {
        // Called back synchronously by the payment system during InitializePaymentSystem.
        IsInit = true;
        GameController.Instance.SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
    }

    public List<IAPProduct> GetAvaliableProducts()
    {
        return ProductsStorage.GetBankProducts();
    }

    public void OnProductPurchased(IAPProduct iapProduct, MetaData metaData)
    {
        // A null product, such as an FB key with no match, is ignored without granting anything.
        if (iapProduct == null)
        {
            return;
        }
        iapProduct.RewardsList.ReceiveAllRewards();
        Debug.Log(iapProduct.Key + " buy succes");
        // The server receives the localized price and currency from the metadata, plus the USD
        // price.
        Server.Instance.SaveMoney(iapProduct.Key, metaData.localizedPrice ,metaData.currencyCode, iapProduct.PriceUSD.ToString());
        
        StorageController.Instance.IAPHistory.AddNewPurchase(iapProduct.HistoryKey, iapProduct.PriceUSD, iapProduct.OfferVersion);
        GameController.Instance.SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
        GameController.Instance.OnProductPurchased();
    }

    public void ShowThankForPurchaseWindow()
    {
        WebGLUtils.AppFocus();

        var bankWindow = UIMainController.Instance.GetWindow("BankPopup");
        if (bankWindow.CurrentState == UIBaseWindow.WindowState.Open)
        {
            bankWindow.CloseWindow();
        }
        var thanksForPurchasePopup =
            UIMainController.Instance.GetWindow<UIThanksForPurchasePopup>("ThanksForPurchasePopup");
        thanksForPurchasePopup.OpenPopup(x => { });
        // The thank-you popup closes itself after 20 seconds.
        DOVirtual.DelayedCall(20f, () =>
        {
            thanksForPurchasePopup.CloseWindow();
        });
    }

    /// <summary>
    /// Returns true at once when already initialized; otherwise it initializes and reports whether
    /// that succeeded.
    /// </summary>
    public bool TryInitializePaymentSystem()
    {
        if (PaymentSystem.IsInitialized())
        {
            return true;
        }

        InitializePaymentSystem();

        return PaymentSystem.IsInitialized();
    }
}
