/*
 * Builds the store product list once from the IAP controller's available products, keying each by
 * product key.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UIProductsContainer : UIContainer<UIProduct, IAPProduct>
{
    private bool _initialized = false;

    protected override string GetKey(IAPProduct origin)
    {
        return origin.Key;
    }

    public void UpdateContainer()
    {
        // Only the first call fills the list, so products that become available later are not
        // added.
        if (!_initialized)
        {
            List<IAPProduct> products = MonoSingleton<IapController>.Instance.GetAvaliableProducts();
            foreach (IAPProduct product in products)
            {
                Add(product);
            }
            _initialized = true;
        }
    }

}
