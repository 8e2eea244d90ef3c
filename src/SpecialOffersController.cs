/*
 * Loads special offers from the server and decides which one to show, where, and in what form. The
 * constructor starts the request. Until OnGotSpecialOffers parses the reply, _specialOffers is
 * null, so nearly every public method first checks for null and then does nothing or returns an
 * empty or false result. Offers are picked by location: among the available offers with the top
 * priority, one is chosen at random. On the "CityMajor" scene the pick is either a popup, for an
 * offer not yet viewed, or only a notification item. The open or closed state of the offer window,
 * plus timed-offer expiry checks, re-run that choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class SpecialOffersController
{
    /// <summary>
    /// Keyed by offer Id; stays null until a successful server reply has been parsed.
    /// </summary>
    private Dictionary<string, SpecialOffer> _specialOffers;
    /// <summary>
    /// True while the offer window is open; while it is set, no offer is shown on the default
    /// location.
    /// </summary>
    private bool _isOfferShownOnDefaultLocation;
    /// <summary>
    /// Offers for which IsTimedOffer() was true when the list was built; UpdateTimedOffers polls
    /// them.
    /// </summary>
    private SpecialOffer[] _timedOffersArray;

    public SpecialOffersController()
    {
        MonoSingleton<Server>.Instance.GetSpecialOffers(OnGotSpecialOffers);
    }

    /// <summary>
    /// Throws if the offers are not loaded yet or the key is absent; check with HasByKey first.
    /// </summary>
    public SpecialOffer GetByKey(string key)
    {
        return _specialOffers[key];
    }

    public bool HasByKey(string key)
    {
        return _specialOffers != null && _specialOffers.ContainsKey(key);
    }

    /// <summary>
    /// When nothing could be shown, hides the sale notification so a stale one does not stay on
    /// screen.
    /// </summary>
    public void UpdateSpecialOfferNotificationOnDefaultLocation()
    {
        bool shown = TryShowRandomSpecialOfferOnLocation();
        if (!shown)
        {        
            UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            if (gameWindow != null)
            {
                gameWindow.notificationsPanel.saleNotificationContainer.HideNotification();
            }
        }
    }

    public void ShowRandomSpecialOffer(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            return;
        }
        // Picks at random among the available offers that share the top priority.
        SpecialOffer offer = GetOfferWithHighestPriority(location);
        if (offer != null)
        {
            ShowSpecialOffer(offer);
        }
    }

    public bool ShowSpecialOffer(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            return false;
        }
        // Takes the first available offer in dictionary order, not the highest priority.
        SpecialOffer offerWithLocation = _specialOffers.Values.FirstOrDefault(x => x.IsAvailableOnLocation(location));
        return offerWithLocation != null && ShowSpecialOffer(offerWithLocation);
    }
        
    /// <summary>
    /// Returns true whenever the offer's ScriptableObject exists in "uibundle", even when no view
    /// is recorded.
    /// </summary>
    public bool ShowSpecialOffer(SpecialOffer offer)
    {
        SpecialOfferSO so = GetSpecialOfferSO(offer);
        
        if (so)
        {
            so.ShowPopup(offer);

            // A game-money offer priced 0 is shown but never recorded as viewed. The cast assumes
            // every GameMoney offer is a GameSpecialOffer.
            if (offer.CurrencyType == CurrencyType.GameMoney && ((GameSpecialOffer) offer).Price == 0)
            {
                return true;
            }
            
            MonoSingleton<StorageController>.Instance.IAPHistory.AddOfferView(offer);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds every offer available on DefaultOrNoLives to the bank, highest priority first. Offers
    /// whose asset is missing are skipped.
    /// </summary>
    public void InitDefaultOffers()
    {
        if (_specialOffers == null)
        {
            return;
        }

        IOrderedEnumerable<SpecialOffer> offers =
            _specialOffers.Values.Where(x => x.IsAvailableOnLocation(SpecialOfferLocation.DefaultOrNoLives))
                .OrderByDescending(x => x.Priority);

        foreach (SpecialOffer offer in offers)
        {
            SpecialOfferSO so = GetSpecialOfferSO(offer);
            if (so)
            {
                so.AddToBank(offer);
            }
        }
    }

    public StoreSpecialOffer GetBankSpecialOffer(string originalProductKey)
    {
        if (_specialOffers == null)
        {
            return null;
        }

        // Finds the store offer that replaces originalProductKey and is available on Bank; if
        // several match, the first in dictionary order wins.
        return _specialOffers.Values.FirstOrDefault(x => IsSpecialOfferForBankPopup(x, originalProductKey)) as StoreSpecialOffer;
    }

    /// <summary>
    /// Yields every store offer and every store mini pack inside combined offers, whether or not
    /// they are currently available.
    /// </summary>
    public IEnumerable<ISpecialOfferProduct> GetSpecialOffersProducts()
    {
        if (_specialOffers == null)
        {
            yield break;
        }
        
        foreach (SpecialOffer specialOffer in _specialOffers.Values)
        {
            StoreSpecialOffer storeSpecialOffer = specialOffer as StoreSpecialOffer;
            if (storeSpecialOffer != null)
            {
                yield return storeSpecialOffer;
            }
            else
            {
                CombinedSpecialOffer groupSpecialOffer = specialOffer as CombinedSpecialOffer;
                if (groupSpecialOffer != null)
                {
                    foreach (SpecialOfferMiniPack specialOfferMiniPack in groupSpecialOffer.miniPacks)
                    {
                        StoreSpecialOfferMiniPack storeSpecialOfferMiniPack = specialOfferMiniPack as StoreSpecialOfferMiniPack;
                        if (storeSpecialOfferMiniPack != null)
                        {
                            yield return storeSpecialOfferMiniPack;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Yields only products available at location.
    /// </summary>
    public IEnumerable<ISpecialOfferProduct> GetProductsByLocation(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            yield break;
        }

        foreach (SpecialOffer specialOffer in _specialOffers.Values)
        {
            if (specialOffer.IsAvailableOnLocation(location))
            {
                // A store offer is yielded only when its LocationFlags equal location exactly. An
                // offer that is available here but carries other flags as well is left out, while
                // a combined offer's mini packs are yielded whenever the offer is available.
                if (specialOffer.LocationFlags == location)
                {
                    StoreSpecialOffer storeSpecialOffer = specialOffer as StoreSpecialOffer;
                    if (storeSpecialOffer != null)
                    {
                        yield return storeSpecialOffer;
                    }
                }
                
                CombinedSpecialOffer groupSpecialOffer = specialOffer as CombinedSpecialOffer;
                if (groupSpecialOffer != null)
                {
                    foreach (SpecialOfferMiniPack specialOfferMiniPack in groupSpecialOffer.miniPacks)
                    {
                        StoreSpecialOfferMiniPack storeSpecialOfferMiniPack = specialOfferMiniPack as StoreSpecialOfferMiniPack;
                        if (storeSpecialOfferMiniPack != null)
                        {
                            yield return storeSpecialOfferMiniPack;
                        }
                    }
                }
            }
        }
    }

    public SpecialOfferSO GetSpecialOfferSO(SpecialOffer offer)
    {
        return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<SpecialOfferSO>("uibundle",
            offer.AssetName, true);
    }

    /// <summary>
    /// Closing the window clears the block and re-runs the default-location choice straight away.
    /// </summary>
    public void ReportSpecialOfferWindowStateChange(bool isOpen)
    {
        _isOfferShownOnDefaultLocation = isOpen;

        if (!isOpen)
        {
            UpdateSpecialOfferNotificationOnDefaultLocation();
        }
    }

    /// <summary>
    /// Each offer for which CheckExpiredNow() returns true refreshes the default-location
    /// notification once per call.
    /// </summary>
    public void UpdateTimedOffers()
    {
        if (_timedOffersArray != null)
        {
            for (int i = 0; i < _timedOffersArray.Length; i++)
            {
                if (_timedOffersArray[i].CheckExpiredNow())
                {
                    OnTimedOfferExpired(_timedOffersArray[i]);
                }
            }
        }
    }
        
    private void AddOffersByJson(string jsonString)
    {
        // Replaces any earlier set. A missing "data" array or a duplicate Id throws here and
        // OnGotSpecialOffers catches it; offers added before the throw remain, and the timed list
        // is not rebuilt.
        _specialOffers = new Dictionary<string, SpecialOffer>();
        JSONArray dataArray = JSON.Parse(jsonString)["data"] as JSONArray;
        for (int i = 0; i < dataArray.Count; i++)
        {
            SpecialOffer offer = SpecialOffer.CreateSpecialOfferByJSON(dataArray[i]);

            if (offer != null)
            {
                _specialOffers.Add(offer.Id, offer);
            }
        }
        
        CreateTimedOffersList();
    }

    private void OnGotSpecialOffers(bool success, string resp)
    {
        if(success)
        {
            try
            {
                AddOffersByJson(resp);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        // Runs after both success and failure. Store offers report themselves unavailable until
        // the payment system is initialized.
        MonoSingleton<IapController>.Instance.InitializePaymentSystem();
    }

    private bool IsSpecialOfferForBankPopup(SpecialOffer specialOffer, string originalProductKey)
    {
        StoreSpecialOffer storeSpecialOffer = specialOffer as StoreSpecialOffer;
        if (storeSpecialOffer != null)
        {
            return originalProductKey.Equals(storeSpecialOffer.PreviousProductKey) && storeSpecialOffer.IsAvailableOnLocation(SpecialOfferLocation.Bank);
        }
        return false;
    }

    private bool TryShowRandomSpecialOfferOnLocation()
    {
        if (_specialOffers == null)
        {
            return false;
        }
        
        // Offers are only pushed automatically on this scene.
        string defaultLocation = "CityMajor";
        Scene scene = SceneManager.GetActiveScene();
        if (!defaultLocation.Equals(scene.name))
        {
            return false;
        }

        if (_isOfferShownOnDefaultLocation)
        {
            return false;            
        }

        // The first attempt shows a popup for a top-priority offer the player has not viewed yet.
        // The filter applies only after the priority cut. With offers of priority 5 (viewed) and 3
        // (unviewed), nothing passes, so the code falls through to a notification for the
        // priority-5 offer.
        SpecialOffer offerForShow = GetOfferWithHighestPriority(SpecialOfferLocation.DefaultOrNoLives, (x) =>
        {
            return !MonoSingleton<StorageController>.Instance.IAPHistory.IsOfferViewed(x);
        });
        if (offerForShow != null)
        {
            return ShowSpecialOffer(offerForShow);
        }

        // Every top-priority offer has been viewed, so only a notification item is shown instead
        // of a popup.
        offerForShow = GetOfferWithHighestPriority(SpecialOfferLocation.DefaultOrNoLives);
        if (offerForShow != null)
        {
            SpecialOfferSO so = GetSpecialOfferSO(offerForShow);
            if (so)
            {
                so.ShowNotificationItem(offerForShow);
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so every index from 0 to Length-1 can
    /// be drawn.
    /// </summary>
    private SpecialOffer GetOfferWithHighestPriority(SpecialOfferLocation location, Func<SpecialOffer, bool> predicate = null)
    {
        SpecialOffer[] eligibleOffers = GetOffersWithHighestPriority(location);
        if (eligibleOffers.Length == 0)
        {
            return null;
        }
        if (predicate != null)
        {
            eligibleOffers = eligibleOffers.Where(predicate).ToArray();
        }
        return eligibleOffers.Length > 0 ? eligibleOffers[Random.Range(0, eligibleOffers.Length)] : null;
    }

    /// <summary>
    /// Does not check for null; callers must make sure the offers are loaded. Example: available
    /// priorities [2, 5, 5] give the two priority-5 offers.
    /// </summary>
    private SpecialOffer[] GetOffersWithHighestPriority(SpecialOfferLocation location)
    {
        var eligibleOffers = _specialOffers.Values.Where(x => x.IsAvailableOnLocation(location)).ToArray();
        if (eligibleOffers.Length > 0)
        {
            int maxPriority = eligibleOffers.Max(x => x.Priority);
            eligibleOffers = eligibleOffers.Where(x => x.Priority == maxPriority).ToArray();
        }

        return eligibleOffers;
    }

    private void CreateTimedOffersList()
    {
        if (_specialOffers == null)
        {
            return;
        }
        _timedOffersArray = _specialOffers.Values.Where(x => x.IsTimedOffer()).ToArray();
    }

    private void OnTimedOfferExpired(SpecialOffer so)
    {
        UpdateSpecialOfferNotificationOnDefaultLocation();
        Debug.Log("OFFER EXPIRED " + so.Id);        
    }
}
