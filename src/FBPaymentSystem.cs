/*
 * Handles purchases made through the Facebook canvas pay dialog. BuyProduct opens the dialog for a
 * product URL built from the product's FBKey. Its callback logs the outcome, asks the game server
 * for a check and, on success, shows the thank-you window; it never grants rewards. Rewards are
 * granted in CheckPaymentsOnServer when the server reports completed payments. Each new payment id
 * is recorded in _payments as ConsumedOnClient, and each purchased unit goes to
 * IapController.OnProductPurchased. GetConsumedOnClientPaymentIds then moves those ids to
 * WaitingForServer, and OnPaymentsConsumedOnServer moves them to ConsumedOnServer.
 */
using Assets.Scripts.Server;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.Core;
using SimpleJSON;
using UnityEngine;

public class FBPaymentSystem : IPaymentSystem
{
    /// <summary>
    /// Set only by InitializePaymentSystem; while it is null, IsInitialized reports false.
    /// </summary>
    private IapController _iapController;

    /// <summary>
    /// Keyed by payment id, and entries are never removed. A payment reported again by a later
    /// server check is therefore skipped by AddPayment and is not granted twice by this instance.
    /// </summary>
    private readonly Dictionary<string, FBPayment> _payments = new Dictionary<string, FBPayment>();

    /// <summary>
    /// There is no store handshake: the controller is stored and told right away, so initialization
    /// finishes synchronously.
    /// </summary>
    public void InitializePaymentSystem(IapController iapController)
    {
        _iapController = iapController;
        _iapController.OnPaymentSystemInitialized();
    }

    public bool IsInitialized()
    {
        return _iapController != null;
    }

    public void BuyProduct(IAPProduct iapProduct)
    {
        // The URL below is built from FBKey, so the product passed in is expected to be an
        // FBProduct.
        var fbProduct = iapProduct as FBProduct;

        // For example, FBKey "coins_1" gives "<base>fb/coins_1.html"; GetProductIdFromUrl strips
        // this back to "coins_1".
        string productUrl = ConstantsNetwork.GetBaseURL() + "fb/" + fbProduct.FBKey + ".html";

        // The dialog buys exactly one unit of the "purchaseitem" action, and the delegate runs
        // later, once the dialog closes.
        FB.Canvas.Pay(
            productUrl,
            "purchaseitem",
            1,
            null,
            null,
            null,
            null,
            null,
            delegate(IPayResult result)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.Log("PAYMENT ERROR INFO = " + result.Cancelled + " "
                              + (result.Error ?? "null") + " " + result.ErrorCode);
                    Debug.Log(result.RawResult);
                }

                // Runs for every outcome, including errors and cancels.
                GameServer.Instance.DelayedCheck();

                // Error is checked before Cancelled, so a result carrying both is reported with
                // code 5.
                if (result.Error != null)
                {
                    AddTxnResultEvent(iapProduct, 5, string.Empty);
                }
                else if (result.Cancelled)
                {
                    AddTxnResultEvent(iapProduct, 3, string.Empty);
                }
                else
                {
                    // The Facebook payment_id is passed on as the external transaction id.
                    var paymentId = result.ResultDictionary["payment_id"].ToString();
                    AddTxnResultEvent(iapProduct, 4, paymentId);
                    _iapController.ShowThankForPurchaseWindow();
                }
            });
        // Runs right after the dialog opens, before the callback. It stores a fresh internal id
        // for the product key, which the callback's AddTxnResultEvent then reads back.
        AddSendTxnEvent(iapProduct);
    }

    public int GetPaymentMethodId()
    {
        return (int)PaymentMethod.FBStore;
    }

    /// <summary>
    /// This is a lazy iterator, so statuses change only as the caller enumerates it. Ids still in
    /// WaitingForServer are yielded again on every call until OnPaymentsConsumedOnServer runs.
    /// </summary>
    public IEnumerable<string> GetConsumedOnClientPaymentIds()
    {
        foreach (var kvp in _payments)
        {
            FBPayment payment = kvp.Value;
            if (payment.Status == FBPaymentStatus.ConsumedOnClient ||
                payment.Status == FBPaymentStatus.WaitingForServer)
            {
                payment.Status = FBPaymentStatus.WaitingForServer;
                yield return payment.Id;
            }
        }
    }

    /// <summary>
    /// Promotes every WaitingForServer payment, whichever ids the server handled. Payments added
    /// since the last enumeration stay ConsumedOnClient.
    /// </summary>
    public void OnPaymentsConsumedOnServer()
    {
        foreach (var kvp in _payments)
        {
            FBPayment payment = kvp.Value;
            if (payment.Status == FBPaymentStatus.WaitingForServer)
            {
                payment.Status = FBPaymentStatus.ConsumedOnServer;
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.LogWarningFormat("FB payment proccessed on server (id: {0})", payment.Id);
                }
            }
        }
    }

    /// <summary>
    /// Handles the typed server response. A null or empty array returns early, and then SaveAll is
    /// not called.
    /// </summary>
    public void CheckPaymentsOnServer(CheckResponce.PaymentsData[] paymentsData)
    {
        if (paymentsData == null)
        {
            return;
        }
        if (paymentsData.Length == 0)
        {
            return;
        }
        Debug.Log(paymentsData.Length);
        for (int i = 0; i < paymentsData.Length; ++i)
        {
            CheckResponce.PaymentsData paymentData = paymentsData[i];
            // Only payments whose status is "completed" are processed.
            if (String.Compare(paymentData.status, "completed") != 0)
            {
                continue;
            }
            string paymentId = paymentData.id;
            // AddPayment both tests and records the id. Empty ids and ids seen before are skipped
            // before any grant.
            bool isPaymentNew = !string.IsNullOrEmpty(paymentId) && AddPayment(paymentId);
            if (!isPaymentNew)
            {
                continue;
            }
            bool testing = paymentData.test == 1;

            foreach (var itemData in paymentData.items)
            {
                string productFBKey = GetProductIdFromUrl(itemData.product);
                // int.Parse throws on a non-numeric quantity.
                int quantity = int.Parse(itemData.quantity);
                FBProduct iapProduct = _iapController.ProductsStorage.GetFbProductByFBKey(productFBKey);

                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.LogWarningFormat("FB payment received (id: {0}, product: {1}, quantity: {2})", productFBKey, iapProduct,
                        quantity);
                }
                // A quantity of 3 grants the product three times, and each grant is reported
                // separately.
                for (int j = 0; j < quantity; ++j)
                {
                    OnProductPurchased(iapProduct, paymentId, testing);
                }
            }
        }

        // Saves once for the whole batch, even when no payment was new.
        StorageController.Instance.SaveAll();
    }

    /// <summary>
    /// Same flow as the typed overload, but over a SimpleJSON array.
    /// </summary>
    public void CheckPaymentsOnServer(JSONArray paymentsData)
    {
        if (paymentsData == null)
        {
            return;
        }
        if (paymentsData.Count == 0)
        {
            return;
        }
        Debug.Log(paymentsData.Count);
        for (int i = 0; i < paymentsData.Count; ++i)
        {
            if (String.Compare(paymentsData[i]["status"], "completed") != 0)
            {
                continue;
            }
            string paymentId = paymentsData[i]["id"];
            bool isPaymentNew = !string.IsNullOrEmpty(paymentId) && AddPayment(paymentId);
            if (!isPaymentNew)
            {
                continue;
            }
            bool testing = paymentsData[i]["test"].AsInt == 1;

            var itemsData = paymentsData[i]["items"].AsArray;

            for (int j = 0; j < itemsData.Count; j++)
            {
                string productFBKey = GetProductIdFromUrl(itemsData[j]["product"]);
                // AsInt yields 0 for a non-numeric quantity, so such an item grants nothing
                // instead of throwing.
                int quantity = itemsData[j]["quantity"].AsInt;
                FBProduct iapProduct = _iapController.ProductsStorage.GetFbProductByFBKey(productFBKey);

                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.LogWarningFormat("FB payment received (id: {0}, product: {1}, quantity: {2})", productFBKey, iapProduct,
                        quantity);
                }
                for (int k = 0; k < quantity; ++k)
                {
                    OnProductPurchased(iapProduct, paymentId, testing);
                }
            }
        }

        StorageController.Instance.SaveAll();
    }

    /// <summary>
    /// The price is always reported as PriceUSD in "USD", never as a store-localized price. Rewards
    /// and the server report are handled by the controller.
    /// </summary>
    private void OnProductPurchased(IAPProduct iapProduct, string paymentId, bool testing)
    {
        float usdPrice = iapProduct.PriceUSD;
        var metaData = new MetaData { localizedPrice = usdPrice.ToString(), currencyCode = "USD" };
        _iapController.OnProductPurchased(iapProduct, metaData);

        // Real purchases always send result code 1; test purchases send it only outside the
        // Production environment.
        if (!testing || ResourceManager.GetGeneralSettings().environment != GeneralSettings.Environment.Production)
        {
            AddTxnResultEvent(iapProduct, 1, paymentId);
        }

        var parameters = new Dictionary<string, object>();
        parameters.Add("fb_level", StorageController.Instance.Progress.AllCompletedM3Levels);
        parameters.Add("itemId", iapProduct.Key);

        // Only non-test purchases are logged to Facebook as purchases and app events.
        if (!testing)
        {
            FB.LogPurchase(usdPrice, "USD", parameters);
                try
                {
                    // Takes the last character of Key; for example, "pack_3" gives the event
                    // "purchased_coint_pack_3". An empty key makes Substring throw, and the empty
                    // catch swallows that exception.
                    var countpack = iapProduct.Key.Substring(iapProduct.Key.Length - 1, 1);
                    FB.LogAppEvent("purchased_coint_pack_" + countpack, parameters: parameters);
                }
                catch (Exception)
                {
                    
                }
        }
    }

    /// <summary>
    /// Reverses the URL built in BuyProduct by removing ".html", "fb/" and the base URL wherever
    /// they occur. For example, "&lt;base&gt;fb/coins_1.html" becomes "coins_1".
    /// </summary>
    private string GetProductIdFromUrl(string url)
    {
        var keyCut = ".html";
        var fbCut = "fb/";
        var urlFBGame = ConstantsNetwork.GetBaseURL();
        return url.Replace(keyCut, string.Empty).Replace(fbCut, string.Empty).Replace(urlFBGame, string.Empty);
    }

    /// <summary>
    /// Facebook payments have no restore step, so RestorePurchases is a no-op.
    /// </summary>
    public bool IsRestorePurchasesRequired()
    {
        return false;
    }

    public void RestorePurchases()
    {
        //do nothing
    }

    public IAPProduct CreateProductByStoreData(JSONNode jsonClass)
    {
        return new FBProduct(jsonClass);
    }

    public IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct)
    {
        return new FBProduct(specialOfferProduct);
    }

    /// <summary>
    /// Returns true only the first time an id is seen. The new entry starts as ConsumedOnClient, so
    /// the next GetConsumedOnClientPaymentIds reports it.
    /// </summary>
    private bool AddPayment(string id)
    {
        if (!_payments.ContainsKey(id))
        {
            _payments.Add(id, new FBPayment(id));
            _payments[id].Status = FBPaymentStatus.ConsumedOnClient;
            return true;
        }
        return false;
    }

    /// <summary>
    /// GenerateInternalId stores a new internal transaction id under this product key, replacing
    /// any earlier one.
    /// </summary>
    private void AddSendTxnEvent(IAPProduct iapProduct)
    {
        var metaData = new MetaData
        {
            localizedPrice = iapProduct.GetPrice(),
            currencyCode = iapProduct.GetCurrency(),
            internalTxnId = _iapController.Internal.GenerateInternalId(iapProduct.Key)
        };
    }

    /// <summary>
    /// GetInternalId returns the id stored when the purchase started, or generates one if none is
    /// stored.
    /// </summary>
    private void AddTxnResultEvent(IAPProduct iapProduct, int txnStatus, string externalTxnId)
    {
        var metaData = new MetaData
        {
            localizedPrice = iapProduct.GetPrice(),
            currencyCode = iapProduct.GetCurrency(),
            internalTxnId = _iapController.Internal.GetInternalId(iapProduct.Key),
            externalTxnId = externalTxnId
        };
    }
}
