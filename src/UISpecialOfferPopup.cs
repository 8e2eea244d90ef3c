/*
 * Fills a special-offer popup with prices, discount percent, an optional countdown and reward
 * icons. OpenWindow and Init keep the previous offer and rebuild the reward objects only when the
 * base call installed a different one; UpdateElements refreshes the texts every time. Reward
 * prefabs are loaded from the "uibundle" bundle through the offer's prefab name template. They are
 * placed on fixed positions, in a layout group with optional plus signs between them, or both. The
 * countdown ticks through UIUpdater and closes the popup once the offer expires.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

public class UISpecialOfferPopup : UIBaseSpecialOfferPopup
{
    [SerializeField]
    private bool _usePlusPrefab = true;

    [SerializeField]
    private TMP_Text _buttonTextElement;
    [SerializeField]
    private GameObject _oldPriceElement;
    [SerializeField]
    private TMP_Text _oldPriceTextElement;
    [SerializeField]
    private TMP_Text _newPriceTextElement;

    [SerializeField]
    private GameObject _percentRoot;
    [SerializeField]
    private TMP_Text _percentTextElement1;
    [SerializeField]
    private TMP_Text _percentTextElement2;
    [SerializeField]
    private UIElementPlacement _rewardElementsPlacement;
    [SerializeField]
    private UIAdvancedLayoutGroup _rewardsLayourGroup;

    [SerializeField]
    private GameObject _timerElement;
    [SerializeField]
    private UIUpdater _timerUpdater;
    [SerializeField]
    private TMP_Text _timerTextElement;

    /// <summary>
    /// Instances made on the fixed placement positions, kept so the next rebuild can destroy them.
    /// </summary>
    private UISpecialOfferReward[] _rewards = new UISpecialOfferReward[0];
    /// <summary>
    /// Every object made in the layout group, plus signs included, so a rebuild can remove them
    /// all.
    /// </summary>
    private List<GameObject> _layoutElements = new List<GameObject>();

    public override void OpenWindow(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        var previousSpecialOffer = _specialOffer;

        base.OpenWindow(specialOffer, specialOfferSO);

        // Compares references, so opening the same offer again keeps its existing reward objects.
        if (previousSpecialOffer != _specialOffer)
        {
            UpdateRewardsElements();
        }
    }

    public override void Init(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        var previousSpecialOffer = _specialOffer;

        base.Init(specialOffer, specialOfferSO);

        if (previousSpecialOffer != _specialOffer)
        {
            UpdateRewardsElements();
        }
    }

    public override void UpdateElements()
    {
        base.UpdateElements();

        _buttonTextElement.text = _specialOfferSO.GetLocalizedButtonText();
        _oldPriceTextElement.text = _specialOffer.GetLocalizedOldPriceText();
        _newPriceTextElement.text = _specialOffer.GetLocalizedNewPriceText();

        if (_oldPriceElement != null)
        {
            // The old price and the percent badge appear only when the discount is above zero.
            _oldPriceElement.SetActive(_specialOffer.Percent > 0);
        }

        UpdatePercentElements();
        UpdateTimerElemets();
    }

    private void UpdatePercentElements()
    {
        if (_percentRoot != null)
        {
            _percentRoot.SetActive(_specialOffer.Percent > 0);
        }

        _percentTextElement1.text = _specialOffer.GetPercentText();
        _percentTextElement2.text = _specialOfferSO.GetLocalizedPercentText();
    }


    private void UpdateTimerElemets()
    {
        // Without a timer element the updater is left alone, whether or not the offer is timed.
        if (_timerElement != null)
        {
            if (_specialOffer.IsTimedOffer())
            {
                _timerUpdater.StartUpdater(UpdateTimerText);

                _timerElement.SetActive(true);
            }
            else
            {
                _timerUpdater.StopUpdater();

                _timerElement.SetActive(false);
            }
        }
    }

    private void UpdateTimerText()
    {
        if (_specialOffer.Expired)
        {
            // An expired offer closes the popup from inside the updater callback rather than
            // showing a zero time.
            CloseWindow();

            return;
        }

        int totalSeconds = _specialOffer.GetSecondsLeft();
        // A negative remaining time leaves the previous text in place.
        if (totalSeconds >= 0)
        {
            TimeSpan ts = new TimeSpan(0, 0, totalSeconds);

            // Hours come from TotalHours, so they keep counting past one day: 90061 seconds gives
            // 25 hours, 1 minute and 1 second and shows as 25:01:01.
            int totalHours = (int)Math.Floor(ts.TotalHours);
            _timerTextElement.text = string.Format("{0:00}:{1:00}:{2:00}", totalHours, ts.Minutes, ts.Seconds);
        }
    }

    private void UpdateRewardsElements()
    {
        if (_rewardElementsPlacement != null)
        {
            for (int i = 0; i < _rewards.Length; i++)
            {
                // DestroyImmediate removes the old rewards at once, before new ones take their
                // positions.
                Object.DestroyImmediate(_rewards[i].gameObject);
            }

            // One object per reward in the offer, coins included, so the placement positions must
            // hold at least this many entries.
            _rewards = new UISpecialOfferReward[_specialOffer.RewardsList.Rewards.Count];

            for (int i = 0; i < _rewards.Length; i++)
            {
                var reward = _specialOffer.RewardsList.Rewards[i];

                // The template's placeholder is filled with the reward's prefab name; the same
                // pattern gives the "plus" prefab below.
                var rewardPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
                var rewardPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>(
                    "uibundle",
                    rewardPrefabName, true);
                _rewards[i] = Object.Instantiate(rewardPrefab, _rewardElementsPlacement.positions[i], false).GetComponent<UISpecialOfferReward>();
                // Loads the asset references inside the new instance.
                AssetReferenceUtils.LoadAssets(_rewards[i].gameObject);

                _rewards[i].SetAmount(reward.GetAmount());
            }
        }

        if (_rewardsLayourGroup != null)
        {
            for (int i = 0; i < _layoutElements.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(_layoutElements[i].gameObject);
            }

            _layoutElements.Clear();

            // Coin rewards are left out of the layout group, though the placement path above
            // includes them.
            var filteredRewards = _specialOffer.RewardsList.Rewards.Where(x => !(x is CoinsReward)).ToList();

            if (_rewardElementsPlacement == null)
            {
                // Sized only when there is no placement; the created objects are tracked in
                // _layoutElements instead.
                _rewards = new UISpecialOfferReward[filteredRewards.Count];
            }

            int index = 0;
            foreach (var reward in filteredRewards)
            {
                // A plus sign goes before every reward except the first. Three rewards give
                // reward, plus, reward, plus, reward: five elements.
                if (_usePlusPrefab && index > 0)
                {
                    var plusPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, "plus");
                    var plusPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>(
                        "uibundle",
                        plusPrefabName, true);
                    var plusInstance = Object.Instantiate(plusPrefab, _rewardsLayourGroup.transform, false);
                    AssetReferenceUtils.LoadAssets(plusInstance);

                    _layoutElements.Add(plusInstance);
                }

                var rewardPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
                var rewardPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>(
                    "uibundle",
                    rewardPrefabName, true);
                var rewardInstance = Object.Instantiate(rewardPrefab, _rewardsLayourGroup.transform, false).GetComponent<UISpecialOfferReward>();
                AssetReferenceUtils.LoadAssets(rewardInstance.gameObject);

                rewardInstance.SetAmount(reward.GetAmount());

                _layoutElements.Add(rewardInstance.gameObject);

                index++;
            }

            // The layout is rebuilt once, after all children have been added.
            _rewardsLayourGroup.RebuildLayout();
        }
    }
}
