/*
 * Special-offer popup that builds reward icons from the offer's reward list. OpenWindow and Init
 * rebuild the icons only when the offer object differs from the one held before the base call.
 * There are two layouts: placement slots get one icon per reward, coins included, and a layout
 * group gets only the non-coin rewards and is then rebuilt. Each prefab loads from "uibundle" by
 * formatting the offer's name template with the reward's prefab name. A buy click records the
 * offer view before the base purchase flow.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using TMPro;
using UnityEngine;

public class UIGiftOfferPopup : UIBaseSpecialOfferPopup
{
    [SerializeField] private TMP_Text _buttonTextElement;

    [SerializeField] private UIElementPlacement _rewardElementsPlacement;

    [SerializeField] private UIAdvancedLayoutGroup _rewardsLayourGroup;

    private UISpecialOfferReward[] _rewards = new UISpecialOfferReward[0];

    private List<GameObject> _layoutElements = new List<GameObject>();

    public override void OpenWindow()
    {
        base.OpenWindow();

        // Tells the special-offers system that the offer window is now open.
        MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(true);
    }

    public override void OpenWindow(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        // Compared with _specialOffer after the base call. Reopening the same offer keeps the
        // existing reward elements.
        var oldSpecialOffer = _specialOffer;

        base.OpenWindow(specialOffer, specialOfferSO);

        if (oldSpecialOffer != _specialOffer)
        {
            UpdateRewardsElements();
        }
    }

    public override void Init(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        var oldSpecialOffer = _specialOffer;

        base.Init(specialOffer, specialOfferSO);

        if (oldSpecialOffer != _specialOffer)
        {
            UpdateRewardsElements();
        }
    }

    public override void UpdateElements()
    {
        base.UpdateElements();

        _buttonTextElement.text = _specialOfferSO.GetLocalizedButtonText();
    }


    public override void OnBuyButtonClick()
    {
        var storageController = MonoSingleton<StorageController>.Instance;
        storageController.IAPHistory.AddOfferView(_specialOffer);

        base.OnBuyButtonClick();
    }

    private void UpdateRewardsElements()
    {
        if (_rewardElementsPlacement != null)
        {
            for (int i = 0; i < _rewards.Length; i++)
            {
                // Old icons are destroyed immediately, so they are gone before new ones fill the
                // same slots.
                DestroyImmediate(_rewards[i].gameObject);
            }

            // Sized to the full reward list, so reward i is placed at placement position i.
            _rewards = new UISpecialOfferReward[_specialOffer.RewardsList.Rewards.Count];

            for (int i = 0; i < _rewards.Length; i++)
            {
                var reward = _specialOffer.RewardsList.Rewards[i];

                // For example, template "Reward_{0}" with prefab name "Gems" loads "Reward_Gems".
                var rewardPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
                var rewardPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", rewardPrefabName, true);
                _rewards[i] = Instantiate(rewardPrefab, _rewardElementsPlacement.GetPosition(i), false).GetComponent<UISpecialOfferReward>();
                AssetReferenceUtils.LoadAssets(_rewards[i].gameObject);
                _rewards[i].SetAmount(reward.GetAmount());
            }
        }

        if (_rewardsLayourGroup != null)
        {
            for (int j = 0; j < _layoutElements.Count; j++)
            {
                DestroyImmediate(_layoutElements[j].gameObject);
            }

            _layoutElements.Clear();

            // Coins rewards are left out of the layout group.
            var rewards = _specialOffer.RewardsList.Rewards.Where(x => !(x is CoinsReward)).ToList();

            if (_rewardElementsPlacement == null)
            {
                _rewards = new UISpecialOfferReward[rewards.Count];
            }

            var i = 0;
            foreach (var reward in rewards)
            {
                var rewardPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
                var rewardPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", rewardPrefabName, true);

                var createdReward = Instantiate(rewardPrefab, _rewardsLayourGroup.transform, false).GetComponent<UISpecialOfferReward>();
                AssetReferenceUtils.LoadAssets(createdReward.gameObject);
                createdReward.SetAmount(reward.GetAmount());
                _layoutElements.Add(createdReward.gameObject);
                i++;
            }

            // Rebuilt after all children are added so the group lays out the new icons.
            _rewardsLayourGroup.RebuildLayout();
        }
    }
}
