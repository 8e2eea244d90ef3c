/*
 * Shows at most one sale notification at a time, built from the special offer's own notification
 * prefab and keyed by the offer's Id.
 */
using UnityEngine;

public class UISaleNotificationContainer : UIContainer<UISaleNotificationElement, SpecialOffer>
{
    public void ShowNotification(SpecialOffer origin)
    {
        // A different offer replaces whatever notification exists; the same offer reuses its
        // element and is just shown again.
        if (!Contains(origin))
        {
            Clear();
            Add(origin);
        }
        GetByOrigin(origin).gameObject.SetActive(true);
    }
    
    public void HideNotification()
    {
        Foreach(x => x.gameObject.SetActive(false));
    }
    
    protected override string GetKey(SpecialOffer origin)
    {
        return origin.Id;
    }

    protected override UISaleNotificationElement GetInstance(SpecialOffer origin)
    {
        var specialOfferObject = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOfferSO(origin);
        var element = specialOfferObject.GetNotificationElementPrefab();
        var item = Instantiate(element.gameObject).GetComponent<UISaleNotificationElement>();
        // Asset references on the new instance are loaded right after instantiation, before it is
        // returned.
        AssetReferenceUtils.LoadAssets(item.gameObject);
        return item;
    }
}
