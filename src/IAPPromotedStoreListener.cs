/*
 * Registers promoted products with Unity IAP and records the purchases made through the store. The
 * constructor first reads the PromotedProducts array from the product data JSON into a list. It
 * then adds each entry to a configuration builder with its App Store and Google Play ids and
 * starts initialization with itself as the listener. When the store reports success, each
 * purchasable store product is matched by id to a promoted entry and attached to it. Every
 * processed purchase is appended to cachedPromotedIAPs and completed at once.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPPromotedStoreListener : IStoreListener
{
    private IStoreController m_controller;
    private IAppleExtensions m_extension;
    public List<UnityEngine.Purchasing.Product> cachedPromotedIAPs = new List<UnityEngine.Purchasing.Product>();
    private List<IAPMobileProduct> promotedMobileIAPs = new List<IAPMobileProduct>();

    public IAPPromotedStoreListener()
    {
        // This must run before the loop below, which registers only the entries this read added.
        ReadPromoted();

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (IAPMobileProduct mobileProductData in promotedMobileIAPs)
        {
            builder.AddProduct(mobileProductData.Key, mobileProductData.ProductType, new IDs
                {
                    {mobileProductData.IOSKey, AppleAppStore.Name},
                    {mobileProductData.GPKey, GooglePlay.Name}
                });
        }

        UnityPurchasing.Initialize(this, builder);
    }

    private void ReadPromoted()
    {
        TextAsset productData = ResourceManager.GetProductData();

        JSONNode node = new JSONNode();
        node = JSONNode.Parse(productData.text);

        var items = node["PromotedProducts"];
        for (int i = 0; i < items.Count; i++)
        {
            JSONClass o = items[i].AsObject;

            var mobileProductData = CreateProductByStoreData(o) as IAPMobileProduct;
            if (mobileProductData != null)
            {
                promotedMobileIAPs.Add(mobileProductData);
            }
        }
    }
    
    private IAPProduct CreateProductByStoreData(JSONNode jsonClass)
    {
        return new IAPMobileProduct(jsonClass);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_controller = controller;
        m_extension = extensions.GetExtension<IAppleExtensions>();

        foreach (var product in m_controller.products.all)
        {
            // Products the store reports as unavailable leave their promoted entry without store
            // data.
            if (product.availableToPurchase)
            {
                string productKey = product.definition.id;
                // Find returns the first entry with that key, or null when no promoted entry
                // matches.
                var mobileProduct = promotedMobileIAPs.Find(x => x.Key == productKey);
                if (mobileProduct != null)
                {
                    mobileProduct.MobileProductData = product;
                }
            }
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log(error);
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, PurchaseFailureReason p)
    {
        Debug.Log("FAILED reason: " + p.ToString());
        Debug.Log("ID: " + i.definition.id);
        Debug.Log("Key: " + i.definition.storeSpecificId);
        Debug.Log("Type: " + i.definition.type);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("===================================");
        Debug.Log("PURCHASING....");
        Debug.Log("ID: " + e.purchasedProduct.definition.storeSpecificId);
        Debug.Log("Key: " + e.purchasedProduct.definition.id);
        Debug.Log("Type: " + e.purchasedProduct.definition.type);
        Debug.Log("===================================");
        cachedPromotedIAPs.Add(e.purchasedProduct);
        // Returning Complete finishes the transaction with Unity IAP right away; no server check
        // happens first.
        return PurchaseProcessingResult.Complete;
    }
}
