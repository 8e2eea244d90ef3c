/*
 * Fills the booster pack list once from the special offers tied to the bank booster location, keys
 * each pack by its product key, and shows the container when anything was added.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UIPacksContainer : UIContainer<UIPack, IAPProduct>
{
    private bool _initialized = false;

    protected override string GetKey(IAPProduct origin)
    {
        return origin.Key;
    }

    public void UpdateContainer()
    {
        // Later calls do nothing, so offers that appear after the first fill are not added.
        if (!_initialized)
        {
            IEnumerable<ISpecialOfferProduct> products = MonoSingleton<GameController>.Instance.SpecialOffers.GetProductsByLocation(SpecialOfferLocation.BankBoosters);
            foreach (ISpecialOfferProduct product in products)
            {
                gameObject.SetActive(true);
                Add(product.GetIAPProduct());
            }
            if (Count() > 0)
                gameObject.SetActive(true);
            _initialized = true;
        }
    }

}
