/*
 * Connects the game's IAP controller to Unity IAP and sends each store purchase through server
 * validation before it is granted. InitializePaymentSystem registers every IAPMobileProduct in the
 * controller's storage and starts Unity IAP. OnInitialized keeps the store controller and
 * extension provider in static fields, attaches store data to the matching products and notifies
 * the controller. ProcessPurchase builds a deposit record from the receipt, queues it and returns
 * Pending. Items are validated one at a time, and a success confirms the purchase, fires analytics
 * and closes the pending transaction. Subclasses supply the receipt payload, platform name and
 * payment method id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using Assets.Scripts.Core;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;

public abstract class MobileStorePaymentSystem : IPaymentSystem, IStoreListener
{
    
    /// <summary>
    /// These are static, so once one instance has initialized, IsInitialized is true for every
    /// instance and later initializations are skipped.
    /// </summary>
    private static IStoreController _mStoreController;
    private static IExtensionProvider _mStoreExtensionProvider;
    
    private bool _isProductsInitialized;
    
    private IapController _iapController;
    private Dictionary<string, UnityEngine.Purchasing.Product> _mobileProducts = new Dictionary<string, UnityEngine.Purchasing.Product>();
    /// <summary>
    /// First-in, first-out queue of purchases awaiting server validation; items that fail with an
    /// error are put back at the end.
    /// </summary>
    private Queue<IAPPendingItem> _pendingItems = new Queue<IAPPendingItem>();
    private bool _isPurchasesRestored;
    /// <summary>
    /// True while a validation request is in flight; ValidateNext does nothing then, which keeps
    /// requests one at a time.
    /// </summary>
    private bool _isValidatingNow;

    protected abstract string GetPayload(string receiptString);
    protected abstract string GetPlatformName();

    public abstract int GetPaymentMethodId();

    /// <summary>
    /// Takes the next queued item only when no validation is running; an empty queue is a no-op.
    /// </summary>
    public void ValidateNext()
    {
        if (_isValidatingNow)
            return;

        if (_pendingItems.Count > 0)
        {
            var pendingItem = _pendingItems.Dequeue();
            ValidatePendingItem(pendingItem);
        }
    }
    
    #region IPaymentSystem
    public void InitializePaymentSystem(IapController iapController)
    {
        // The controller is kept even when initialization is skipped below, because the purchase
        // callbacks read it.
        _iapController = iapController;

        if (IsInitialized())
            return;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        var allProducts = _iapController.ProductsStorage.GetProducts();
        
        foreach ( var product in allProducts)
        {
            // Products of other types are not registered with the store.
            var mobileProductData = product as IAPMobileProduct;
            if (mobileProductData != null)
			{
				// Each product gets one id per store: IOSKey for the App Store and GPKey for
				// Google Play.
				builder.AddProduct(mobileProductData.Key, mobileProductData.ProductType, new IDs
                {
                    {mobileProductData.IOSKey, AppleAppStore.Name},
                    {mobileProductData.GPKey, GooglePlay.Name}
                });
			}
        }
        
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return _mStoreController != null && _mStoreExtensionProvider != null;
    }

    public void BuyProduct(IAPProduct iapProduct)
    {
        string productId = iapProduct.Key;
        try
        {
            if (IsInitialized())
            {
                // WithID looks the product up by the same Key it was registered under.
                UnityEngine.Purchasing.Product product = _mStoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    // The wait overlay opened here is closed by OnPurchaseFailed or by the
                    // validation callback.
                    UIBaseWindow background = UIMainController.Instance.GetWindow("WaitBackground");
                    background.OpenWindow();
                    
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    _mStoreController.InitiatePurchase(product);
                    AddSendTxnEvent(iapProduct);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            // Exceptions are logged and not rethrown, so the caller gets no failure signal.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public bool IsRestorePurchasesRequired()
    {
        return false;
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        _isPurchasesRestored = true;

        // Restore runs only on iOS and macOS players through the Apple extension; other platforms
        // only log.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            var backgroundWindow = UIMainController.Instance.GetWindow("WaitBackground");
            backgroundWindow.OpenWindow();

            Debug.Log("RestorePurchases started ...");
            var apple = _mStoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Restored transactions arrive through ProcessPurchase; this callback only closes the
            // overlay and logs the result flag.
            apple.RestoreTransactions((result) =>
            {
                backgroundWindow.CloseWindow();
                Debug.Log("RestorePurchases continuing: " + result +
                          ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public IAPProduct CreateProductByStoreData(JSONNode jsonClass)
    {
        return new IAPMobileProduct(jsonClass);
    }

    public IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct)
    {
        return new IAPMobileProduct(specialOfferProduct);
    }


    #endregion

    #region IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("OnInitialized: PASS");

        _mStoreController = controller;
        _mStoreExtensionProvider = extensions;

        foreach (var product in controller.products.all)
        {
            // Only products the store marks as available get their store data attached.
            if (product.availableToPurchase)
            {
                string productKey = product.definition.id;
                var mobileProduct = _iapController.ProductsStorage.GetItemByProductKey(productKey) as IAPMobileProduct;
                if (mobileProduct != null)
                {
                    mobileProduct.MobileProductData = product;
                }
            }
        }

        // This is called last, after all store data has been attached.
        _iapController.OnPaymentSystemInitialized();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        UILostConnectionPopup popup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
        // The popup is opened with an empty callback, so nothing in this class runs when it
        // finishes.
        popup.OpenPopupWaitForIAPInitialized(_ => { });
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
    {
        var background = UIMainController.Instance.GetWindow("WaitBackground");
        background.CloseWindow();
        
        UILostConnectionPopup popup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
        popup.OpenPopupWaitForIAPInitialized(_ => { });

        var productData = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
        // A user cancellation is reported with status 3, and any other reason with 5.
        AddTxnResultEvent(productData, failureReason == PurchaseFailureReason.UserCancelled ? 3 : 5, string.Empty);

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("ProcessPurchase");
        var receiptString = GetPayload(args.purchasedProduct.receipt);

        // A null payload means the purchase is completed with Unity IAP and is never queued or
        // granted.
        if (null == receiptString)
        {
            Debug.LogErrorFormat("Purchase invalid. The client tries to deceive or something does wrong");
            return PurchaseProcessingResult.Complete;
        }

        // The deposit record is built now, so the level count and price reflect the moment of
        // purchase.
        DepositDTO depositDTO = CreateDepositDTO(args.purchasedProduct, receiptString);
        _pendingItems.Enqueue(new IAPPendingItem() {Product = args.purchasedProduct, Payload = receiptString, DepositData = depositDTO });
        // Validation starts only if none is running; otherwise this item waits its turn in the
        // queue.
        ValidateNext();

        if (!string.IsNullOrEmpty(args.purchasedProduct.transactionID))
        {
            var productData = _iapController.ProductsStorage.GetItemByProductKey(args.purchasedProduct.definition.id);
            AddTxnResultEvent(productData, 4, args.purchasedProduct.transactionID);
        }
        // Pending keeps the transaction open until ConfirmPurchase calls ConfirmPendingPurchase
        // after a server success.
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Queues a product handed in directly the same way ProcessPurchase does, but returns nothing
    /// to Unity IAP.
    /// </summary>
    public void ProcessPromotePurchase(UnityEngine.Purchasing.Product product)
    {
        Debug.Log("ProcessPromotePurchase");

        if (product == null)
            return;

        var receiptString = GetPayload(product.receipt);

        if (null == receiptString)
        {
            Debug.LogErrorFormat("Purchase invalid. The client tries to deceive or something does wrong");
            return;
        }

        DepositDTO depositDTO = CreateDepositDTO(product, receiptString);
        _pendingItems.Enqueue(new IAPPendingItem() { Product = product, Payload = receiptString, DepositData = depositDTO });
        ValidateNext();

        if (!string.IsNullOrEmpty(product.transactionID))
        {
            var productData = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
            AddTxnResultEvent(productData, 4, product.transactionID);
        }
    }

    public void ProcessPromotedPurchases()
    {
    }

    private DepositDTO CreateDepositDTO(UnityEngine.Purchasing.Product product, string payload)
    {
        var productData = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);

        var depositDTO = new DepositDTO();
        depositDTO.level = StorageController.Instance.Progress.AllCompletedM3Levels;
        depositDTO.platform = GetPlatformName();
        depositDTO.receipt = payload;
        // A product missing from storage gives 0 gold instead of failing.
        depositDTO.gold = productData == null ? 0 : productData.GetTotalCoinsValue();
        depositDTO.iso = product.metadata.isoCurrencyCode;
        // localizedPrice is a decimal and is converted to float for the record; for example, 4.99m
        // becomes 4.99f.
        depositDTO.amount = Convert.ToSingle(product.metadata.localizedPrice);
        return depositDTO;
    }


    private void ConfirmPurchase(UnityEngine.Purchasing.Product product, bool test = false)
    {
        Debug.LogFormat("ConfirmPurchase {0}", product.definition.id);
        IAPProduct iapProduct = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);

        var metaData = new MetaData()
        {
            localizedPrice = product.metadata.localizedPrice.ToString(),
            currencyCode = product.metadata.isoCurrencyCode
        };

        // The coin balance is read before OnProductPurchased runs, and this earlier value is what
        // BuyIAP receives below.
        int coinsCount = StorageController.Instance.Progress.Coins;
        _iapController.OnProductPurchased(iapProduct, metaData);
        
        CommonEventsSender.Purchase(iapProduct.PriceUSD, "USD", iapProduct.Key, product.transactionID);
        AdjustEventsSender.Deposit();
        
        // The first-deposit event needs a deposit count of 1 and a purchase count of 1 on the
        // first history item.
        if (StorageController.Instance.IAPHistory.GetDepositsCount() == 1 &&
            StorageController.Instance.IAPHistory.GetItems()[0].PurchaseCount == 1)
        {
            AdjustEventsSender.FirstDeposit();
        }
        
        DorneroEventsSender.BuyIAP(iapProduct, coinsCount, StorageController.Instance.Progress.GetBoosters());
        DevToDevEventsSender.BuyIAP(iapProduct);

        // Closes the pending transaction that was opened when ProcessPurchase returned Pending.
        _mStoreController.ConfirmPendingPurchase(product);

        // The result event is sent for every non-test confirmation, and for test ones only outside
        // production.
        if (!test || ResourceManager.GetGeneralSettings().environment != GeneralSettings.Environment.Production)
        {
            AddTxnResultEvent(iapProduct, 1, product.transactionID);
        }
    }

    private void RefusePurchase(UnityEngine.Purchasing.Product product)
    {
        var productData = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
        // A refused purchase is reported with status 2 and is never confirmed with the store.
        AddTxnResultEvent(productData, 2, product.transactionID);
    }
    
    #endregion

    private void ValidatePendingItem(IAPPendingItem item)
    {
        Debug.LogFormat("ValidatePendingItem {0}", item.Product.transactionID);
        // The flag is cleared at the top of the server callback, before any branch can call
        // ValidateNext again.
        _isValidatingNow = true;

        GameServer.Instance.ValidatePurchase(item.DepositData, (status, response) =>
        {
            _isValidatingNow = false;

            var backgroundWindow = UIMainController.Instance.GetWindow("WaitBackground");
            backgroundWindow.CloseWindow();
            
            switch (status)
            {
                case ValidationResult.Success:
                case ValidationResult.SuccessTest:
                    // SuccessTest confirms the same way; the flag only changes whether the result
                    // event is sent.
                    ConfirmPurchase(item.Product, status == ValidationResult.SuccessTest);
                    if (UIMainController.HasInstance())
                    {
                        UIThanksForPurchasePopup thanksForPurchasePopup =
                        UIMainController.Instance.GetWindow<UIThanksForPurchasePopup>(
                            "ThanksForPurchasePopup");

                        if (thanksForPurchasePopup != null)
                        {
                            thanksForPurchasePopup.OpenPopup(x => { });

                            // The thanks popup closes itself after 5 seconds.
                            DOVirtual.DelayedCall(5f, () =>
                            {
                                thanksForPurchasePopup.CloseWindow();
                            });
                        }
                    }

                    // Remaining queued items are validated first, and the extra transactions in
                    // the response are examined only once the queue is empty.
                    if (_pendingItems.Count > 0)
                    {
                        ValidateNext();
                    }
                    else
                    {
                        // check add purchases
                        if (response != null && response.inApp != null)
                        {
                            foreach (var productData in response.inApp)
                            {
                                // Every other transaction in the server response whose product the
                                // store knows is confirmed as well, skipping the one just handled.
                                if (productData.transaction_id != item.Product.transactionID)
                                {
                                    UnityEngine.Purchasing.Product additionalProduct =
                                        _mStoreController.products.WithID(productData.product_id);
                                    if (additionalProduct != null)
                                    {
                                        ConfirmPurchase(additionalProduct, status == ValidationResult.SuccessTest);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case ValidationResult.Error: //retry
                    // The item goes back to the end of the queue, and the next try comes only when
                    // something calls ValidateNext again.
                    _pendingItems.Enqueue(item);
                    UILostConnectionPopup popup =
                        UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                    popup.OpenPopupWaitForIAPInitialized(_ => { });
                    break;
                case ValidationResult.Failed:
                    RefusePurchase(item.Product);
                    break;
            }
        });
    }

    /// <summary>
    /// Calls GenerateInternalId for the product key when a purchase starts; result events later
    /// read the id through GetInternalId.
    /// </summary>
    private void AddSendTxnEvent(IAPProduct iapProduct)
    {
        MetaData metaData = new MetaData()
        {
            localizedPrice = iapProduct.GetPrice(),
            currencyCode = iapProduct.GetCurrency(),
            internalTxnId = _iapController.Internal.GenerateInternalId(iapProduct.Key)
        };
    }

    /// <summary>
    /// Gathers the price, currency, stored internal id and store transaction id for one transaction
    /// result.
    /// </summary>
    private void AddTxnResultEvent(IAPProduct iapProduct, int txnStatus, string externalTxnId)
    {
        MetaData metaData = new MetaData()
        {
            localizedPrice = iapProduct.GetPrice(),
            currencyCode = iapProduct.GetCurrency(),
            internalTxnId = _iapController.Internal.GetInternalId(iapProduct.Key),
            externalTxnId = externalTxnId
        };
    }
}
