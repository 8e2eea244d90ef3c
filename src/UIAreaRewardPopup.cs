/*
 * Shows an area's photo and a currency reward. The reward is granted when the window closes.
 * SetData must be called first to store the amount and type and to fill in the image and currency
 * item.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAreaRewardPopup : UIPopupWindow
{
	public Image areaImage;

	public TMP_Text titleTextElement;

	public TMP_Text textElements;

	public TMP_Text buttonTextElement;

	public UICurrencyItem currencyItem;

	private string areaId;

	private int rewardValue;

	private SoftCurrencyType currencyType;

	public override void OpenWindow()
	{
		base.OpenWindow();
	}

	public override void CloseWindow()
	{
		// The amount is zeroed after it is granted, so closing again does not pay twice. A value
		// of zero or less grants nothing.
		if (rewardValue > 0)
		{
			MonoSingleton<GameController>.Instance.AddRewardCurrency(rewardValue, currencyType);
			rewardValue = 0;
		}
		base.CloseWindow();
	}

	public void SetData(string areaID, int value, SoftCurrencyType type)
	{
		areaId = areaID;
		rewardValue = value;
		currencyType = type;
		// The sprite is loaded by name, "photo_" followed by the area id, from the common
		// resources bundle.
		areaImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "UI/AreasPhoto", "photo_" + areaID, "png", false);
		currencyItem.gameObject.SetActive(true);
		currencyItem.SetText(value.ToString());
		currencyItem.SetType(type);
	}
}
