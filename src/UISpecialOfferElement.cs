/*
 * Shows one mini pack of a special offer: old and new prices, percent labels, the coin amount, and
 * one instantiated reward element per reward that is not coins. SetMiniPack fills in the offer,
 * looks up its SpecialOfferSO and builds the visuals. SetParentPopup must be called before a buy
 * click, because the click is passed on to the parent popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class UISpecialOfferElement : MonoBehaviour
{
	[SerializeField]
	private TMP_Text _buttonTextElement;

	[SerializeField]
	private TMP_Text _oldPriceTextElement;

	[SerializeField]
	private TMP_Text _newPriceTextElement;

	[SerializeField]
	private TMP_Text _percentTextElement1;

	[SerializeField]
	private TMP_Text _percentTextElement2;

	[SerializeField]
	private TMP_Text _coinsTextElement;

	[SerializeField]
	private UIAdvancedLayoutGroup _layourGroup;

	/// <summary>
	/// The offer the mini pack belongs to; it is used to look up _specialOfferSO.
	/// </summary>
	private SpecialOffer _specialOffer;

	private SpecialOfferSO _specialOfferSO;

	private SpecialOfferMiniPack _miniPack;

	private UICombinedSpecialOfferPopup _parentPopup;

	private List<UISpecialOfferReward> _rewardItems = new List<UISpecialOfferReward>();

	private List<GameObject> _plusItems = new List<GameObject>();

	public void SetParentPopup(UICombinedSpecialOfferPopup parentPopup)
	{
		_parentPopup = parentPopup;
	}

	public void SetMiniPack(SpecialOffer specialOffer, SpecialOfferMiniPack miniPack)
	{
		_specialOffer = specialOffer;
		// The SO must be resolved before UpdateElements runs, because the percent text and the
		// reward prefab template are read from it.
		_specialOfferSO = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOfferSO(_specialOffer);
		_miniPack = miniPack;
		UpdateElements();
		UpdateState();
	}

	public void OnBuyButtonClick()
	{
		// A sold-out pack ignores the click. Otherwise the parent popup is notified first, and
		// only then is the pack marked used.
		if (!_miniPack.IsSoldOut())
		{
			_parentPopup.OnBuyButtonClick();
			_miniPack.Use();
		}
	}

	private void UpdateState()
	{
	}

	private void UpdateElements()
	{
		_oldPriceTextElement.text = _miniPack.GetLocalizedOldPriceText();
		_newPriceTextElement.text = _miniPack.GetLocalizedNewPriceText();
		_percentTextElement1.text = _miniPack.GetPercentText();
		_percentTextElement2.text = _specialOfferSO.GetLocalizedPercentText();
		// Assumes the rewards list contains a coins reward, because its amount is read directly.
		_coinsTextElement.text = _miniPack.RewardsList.GetCoinsReward().GetAmount().ToString();
		// Coins appear only in the text field, so the coins reward is filtered out before reward
		// elements are built.
		CreateNotCoinsRewardElements(_miniPack.RewardsList.Rewards.Where((BaseReward x) => !(x is CoinsReward)).ToList());
	}

	private void CreateNotCoinsRewardElements(List<BaseReward> rewards)
	{
		int num = 0;
		foreach (BaseReward reward in rewards)
		{
			// A "plus" separator goes before every reward except the first. For example, three
			// rewards produce reward, plus, reward, plus, reward: 3 reward items and 2 plus items.
			if (num != 0)
			{
				// The SO's name template is filled with "plus" or with the reward's UI prefab
				// name, and the asset is taken from the "uibundle" bundle.
				string assetName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, "plus");
				GameObject bundleAssetByName = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", assetName, true);
				GameObject gameObject = UnityEngine.Object.Instantiate(bundleAssetByName, _layourGroup.transform, false);
				AssetReferenceUtils.LoadAssets(gameObject);
				_plusItems.Add(gameObject);
			}
			string assetName2 = string.Format(_specialOfferSO.rewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
			GameObject bundleAssetByName2 = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", assetName2, true);
			UISpecialOfferReward component = UnityEngine.Object.Instantiate(bundleAssetByName2, _layourGroup.transform, false).GetComponent<UISpecialOfferReward>();
			AssetReferenceUtils.LoadAssets(component.gameObject);
			component.SetAmount(reward.GetAmount());
			_rewardItems.Add(component);
			num++;
		}
		// The layout is rebuilt once, after all children exist. An empty rewards list adds nothing
		// but still triggers the rebuild.
		_layourGroup.RebuildLayout();
	}
}
