/*
 * Keeps a serializable history of purchases and offer views. It holds one purchase record per
 * product and scene, the viewed offer ids with the highest version seen, and running totals such
 * as money spent, gross, deposit counts and last purchase time. The four-argument AddNewPurchase
 * records the item, updates the totals and calls Recalculate before an optional save through
 * StorageController. Query methods derive purchase status, offer views and day counts from these
 * lists and times.
 */
using Assets.Scripts.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class IAPHistory
{
    /// <summary>
    /// One record per product key and active scene name; repeat purchases there are merged into it.
    /// </summary>
    [Serializable]
    public class IAPHistoryItem
    {
        public string ProductKey;
        public int PurchaseCount;
        public int LastPurchaseUnixTime;
        public int OfferVersion;
        public string sceneName;
        public IAPHistoryItem(string key, int count, int lasttime, int offerVersion)
        {
            ProductKey = key;
            PurchaseCount = count;
            LastPurchaseUnixTime = lasttime;
            OfferVersion = offerVersion;
        }
        /// <summary>
        /// Adds count and keeps the later time and the higher offer version. Example: a record (2,
        /// t=100, v=1) plus (1, t=90, v=3) becomes (3, t=100, v=3).
        /// </summary>
        public void AddPurchase(int count, int lastTime, int offerVersion)
        {
            PurchaseCount += count;
            LastPurchaseUnixTime = Mathf.Max(lastTime, LastPurchaseUnixTime);
            OfferVersion = Mathf.Max(OfferVersion, offerVersion);
        }
    }

    [Serializable]
    public class IAPHistoryViewedOffer
    {
        public string Id;
        public int OfferVersion;
        public IAPHistoryViewedOffer(string id, int offerVersion)
        {
            this.Id = id;
            this.OfferVersion = offerVersion;
        }
    }

    [SerializeField]
    private int _firstLaunchUnixTime;

    [SerializeField]
    private List<IAPHistoryItem> _itemsList = new List<IAPHistoryItem>();

    [SerializeField]
    private List<IAPHistoryViewedOffer> _viewedOffersList = new List<IAPHistoryViewedOffer>();

    public float TotalMoneySpent;

    public int LastPurchaseUnixTime;

    public int DepositsBeforeLevel;

    public int DepositsOnLvl;

    public float Gross;

    public float LastDepositValue;

    public float MaxDepositValue;

    /// <summary>
    /// A fresh history starts its first-launch time at the current time.
    /// </summary>
    public IAPHistory()
    {
        _firstLaunchUnixTime = DateTimeUtils.GetCurrentTime();
    }

    public int FirstLaunchUnixTime
    {
        get
        {
            return _firstLaunchUnixTime;
        }
        // Zero or negative values are ignored, so the earlier first-launch time is kept.
        set
        {
            if (0 < value)
            {
                _firstLaunchUnixTime = value;
            }
        }
    }

    public void AddNewPurchase(string productKey, int count, int lastTime, int offerVersion)
    {
        Scene scene = SceneManager.GetActiveScene();
        string sceneName = scene.name;
        // Records match on both key and scene, so the same product bought in two scenes yields two
        // records.
        IAPHistoryItem iAPHistoryItem = _itemsList.Find((IAPHistoryItem x) => x.ProductKey == productKey && x.sceneName == sceneName);
        if (iAPHistoryItem != null)
        {
            iAPHistoryItem.AddPurchase(count, lastTime, offerVersion);
        }
        else
        {
            IAPHistoryItem iAPHistoryItem2 = new IAPHistoryItem(productKey, count, lastTime, offerVersion);
            iAPHistoryItem2.sceneName = sceneName;
            _itemsList.Add(iAPHistoryItem2);
        }
        // Only the match3 source adds the product's USD price to Gross, and it counts an on-level
        // deposit when the active scene is Match3Scene; every other purchase counts as a
        // before-level deposit.
        if (MonoSingleton<IapController>.Instance.CurrentSourceTypeID == "match3")
        {
            IAPProduct itemByProductKey = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(productKey);
            if (itemByProductKey != null)
            {
                Gross += itemByProductKey.PriceUSD;
            }
            if (sceneName == "Match3Scene")
            {
                DepositsOnLvl++;
            }
            else
            {
                DepositsBeforeLevel++;
            }
        }
        else
        {
            DepositsBeforeLevel++;
        }
    }

    /// <summary>
    /// Records one purchase at the current time and updates the spend totals; Recalculate runs
    /// before the save, so the saved LastPurchaseUnixTime includes this purchase.
    /// </summary>
    public void AddNewPurchase(string productKey, float moneySpent, int offerVersion, bool save = true)
    {
        AddNewPurchase(productKey, 1, DateTimeUtils.GetCurrentTime(), offerVersion);
        TotalMoneySpent += moneySpent;
        LastDepositValue = moneySpent;
        MaxDepositValue = Mathf.Max(MaxDepositValue, moneySpent);
        Recalculate();
        if (save)
        {
            MonoSingleton<StorageController>.Instance.SaveAll(false);
        }
    }

    public void AddOfferView(SpecialOffer offer)
    {
        AddOfferView(offer.Id, offer.OfferVersion);
    }

    /// <summary>
    /// Views are keyed by id only, and a repeat view keeps the highest version.
    /// </summary>
    public void AddOfferView(string offerId, int offerVersion)
    {
        IAPHistoryViewedOffer iAPHistoryViewedOffer = _viewedOffersList.Find((IAPHistoryViewedOffer x) => x.Id.Equals(offerId));
        if (iAPHistoryViewedOffer != null)
        {
            iAPHistoryViewedOffer.OfferVersion = Mathf.Max(iAPHistoryViewedOffer.OfferVersion, offerVersion);
        }
        else
        {
            _viewedOffersList.Add(new IAPHistoryViewedOffer(offerId, offerVersion));
        }
    }

    public bool IsOfferViewed(SpecialOffer offer)
    {
        return IsOfferViewed(offer.Id, offer.OfferVersion);
    }

    public bool IsOfferViewed(string offerId, int offerVersion)
    {
        IAPHistoryViewedOffer iAPHistoryViewedOffer = _viewedOffersList.Find((IAPHistoryViewedOffer x) => x.Id.Equals(offerId));
        // True only when the id was viewed at this version or a later one. Example: a stored 3
        // gives true for version 2 or 3 and false for 4.
        return iAPHistoryViewedOffer != null && !(iAPHistoryViewedOffer.OfferVersion < offerVersion) ? true : false;
    }

    public bool IsProductPurchased(IAPProduct product)
    {
        if (product == null)
        {
            return false;
        }
        if (_itemsList.Count == 0)
        {
            return false;
        }
        if (!product.IsOfferProduct)
        {
            return false;
        }
        // Items with other keys count as 0, so the result is the highest offer version bought
        // under this product's HistoryKey in any scene, or 0 when nothing matches.
        int num = _itemsList.Max((IAPHistoryItem x) => (!x.ProductKey.Equals(product.HistoryKey)) ? 0 : x.OfferVersion);
        return num >= product.OfferVersion;
    }

    /// <summary>
    /// Returns the stored list itself, so any change the caller makes alters the history.
    /// </summary>
    public List<IAPHistoryViewedOffer> GetViewedOffers()
    {
        return _viewedOffersList;
    }

    public List<IAPHistoryItem> GetItems()
    {
        return _itemsList;
    }

    public int GetDaysWithoutPurchase()
    {
        // Counts from the later of last purchase and first launch. Example: a difference of 200000
        // seconds gives 2 whole days, and zero or negative differences give 0.
        int num = DateTimeUtils.GetCurrentTime() - Mathf.Max(LastPurchaseUnixTime, FirstLaunchUnixTime);
        if (0 < num) {
            TimeSpan timeSpan = new TimeSpan(0, 0, num);
            return timeSpan.Days;
        }
        return 0;
    }

    public int GetDaysFromFirstLaunch()
    {
        int num = DateTimeUtils.GetCurrentTime() - FirstLaunchUnixTime;
        if (0 < num)
        {
            TimeSpan timeSpan = new TimeSpan(0, 0, num);
            return timeSpan.Days;
        }
        return 0;
    }

    /// <summary>
    /// Both checks count records, not purchases, so repeat buys of one product in one scene add no
    /// record.
    /// </summary>
    public bool IsDepositor()
    {
        return _itemsList.Count > 0;
    }

    public int GetDepositsCount()
    {
        return _itemsList.Count;
    }

    public void Recalculate()
    {
        // With no items, LastPurchaseUnixTime keeps its current value.
        if (_itemsList.Count > 0)
        {
            LastPurchaseUnixTime = _itemsList.Max((IAPHistoryItem x) => x.LastPurchaseUnixTime);
        }
    }

    /// <summary>
    /// Rounds up, so 4.01 spent gives 5.
    /// </summary>
    public int GetTotalMoneySpentCeil()
    {
        return Mathf.CeilToInt(TotalMoneySpent);
    }
}
