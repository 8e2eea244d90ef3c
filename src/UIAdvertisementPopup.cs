/*
 * A rewarded-video popup that shows several animated gifts, each with a random weighted gift. The
 * player opens one gift, which pays out the reward. OpenWindow gives every gift a new random
 * origin, enables their buttons and hides the game HUD. The first click disables all the buttons,
 * so only one gift can be picked. When a gift's animation calls back, the popup closes and the
 * gift is applied after a delay. Currency gifts are applied directly, and other gifts become a
 * request to RequestsManager.
 */
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using Gifts;
using UnityEngine;
using UnityEngine.Events;

public class UIAdvertisementPopup : UIPopupWindow
{
	public string AnalyticsSourceID = "none";
	public GameObject layout;

	protected List<UIAnimatedGift> gifts;

	protected WeightedGiftsPack giftsPack;

	private UnityEngine.Events.UnityAction giftClick;

	/// <summary>
	/// Built once, from the layout's direct children that have a UIAnimatedGift, and then cached.
	/// Children added to the layout later are not picked up.
	/// </summary>
	public virtual List<UIAnimatedGift> Gifts
	{
		get
		{
			if (gifts == null)
			{
				gifts = new List<UIAnimatedGift>();
				int i = 0;
				for (int childCount = layout.transform.childCount; i < childCount; i++)
				{
					UIAnimatedGift component = layout.transform.GetChild(i).GetComponent<UIAnimatedGift>();
					if ((bool)component)
					{
						gifts.Add(component);
					}
				}
			}
			return gifts;
		}
	}

	public virtual string PackName => "AdsGifts";

	/// <summary>
	/// Defaults to the AdvertisementManager's reward pack and caches it the first time it is read.
	/// </summary>
	public virtual WeightedGiftsPack GiftsPack
	{
		get
		{
			if (giftsPack == null)
			{
				giftsPack = MonoSingleton<AdvertisementManager>.Instance.rewards;
			}
			return giftsPack;
		}
	}

	[ContextMenu("openwindow")]
	public override void OpenWindow()
	{
		base.OpenWindow();
		if (giftClick != null)
		{
			Gifts.ForEach(delegate(UIAnimatedGift x)
			{
				x.giftButton.onClick.RemoveListener(giftClick);
			});
		}
		// The delegate is created before InitGift runs, because InitGift adds it as every gift's
		// click listener. Any single click then turns off interaction on all gifts.
		giftClick = delegate
		{
			Gifts.ForEach(delegate(UIAnimatedGift x)
			{
				EnableGift(x, state: false);
				x.giftButton.onClick.RemoveListener(giftClick);
			});
		};
		Gifts.ForEach(delegate(UIAnimatedGift x)
		{
			InitGift(x);
		});
		UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		if (window != null)
		{
			window.HideHUD();
		}
	}

	private GiftNode GetOrigin()
	{
		return GiftsPack.Gifts.GetRandomWeightedItem();
	}

	protected virtual RequestInfo GetRequest(UIBaseGift gift)
	{
		// The request identifies the gift by the position of its origin in the pack's collection,
		// under PackName. IndexOf gives -1 when the origin is not in that collection.
		return new RequestInfo(null, RequestInfo.RequestType.Gift, GiftsPack.Gifts.Collection.IndexOf(gift.Origin as WeightedGiftNode), PackName);
	}

	protected virtual void InitGift(UIAnimatedGift gift)
	{
		// Each gift draws its own weighted random origin, so gifts in one popup can differ.
		gift.Origin = GetOrigin();

		Debug.Log("gift.Origin giftName " + gift.Origin.giftName);
		gift.giftButton.onClick.AddListener(giftClick);
		gift.gameObject.SetActive(true);
		gift.callback = OnGiftCallback;
		// Resets the gift to its closed state before it is enabled, so a reopened popup shows
		// unopened gifts.
		gift.CloseGift();
		EnableGift(gift, state: true);
	}

	protected virtual void OnGiftCallback(UIAnimatedGift gift)
	{
		// The popup closes right away, and the reward is applied later through InvokeHelper.
		CloseWindowAction();
		InvokeHelper.Invoke(delegate
		{
			ApplyGift(gift);
		}, 0.7660000f);
	}

	protected virtual int GetMovementSourceType()
	{
		return 13;
	}

	protected virtual void ApplyGift(UIAnimatedGift gift)
	{
		// Currency gifts are applied on the spot. Any other gift is queued as a request and is not
		// applied here.
		if (gift.Origin is ICurrencyGift)
		{
			gift.Origin.ApplyGift();
			CommonEventsSender.Reward("coins", "ads", "video", 0, gift.Origin.Value);
			CommonEventsSender.VideoAdShow("reward", true, "coins", gift.Origin.Value, AnalyticsSourceID);
			CommonEventsSender.CoinsReceived("ads", "video", gift.Origin.Value);
			TrackerEventSender.WatchedAd();
			AdjustEventsSender.WatchedAd();
		}
		else
		{
			RequestInfo request = GetRequest(gift.gift);
			MonoSingleton<RequestsManager>.Instance.AddRequest(request);
			CommonEventsSender.Reward(GiftAnaliticsUtils.GetProductNameByGift(gift.Origin), "ads", "video", 0, gift.Origin.Value);
			CommonEventsSender.VideoAdShow("reward", true, GiftAnaliticsUtils.GetProductNameByGift(gift.Origin), gift.Origin.Value, AnalyticsSourceID);
			TrackerEventSender.WatchedAd();
			AdjustEventsSender.WatchedAd();
		}
		(gift.Origin as WeightedGiftNode).TrackGift();
	}

	protected void EnableGift(UIAnimatedGift gift, bool state)
	{
		gift.giftButton.interactable = state;
	}

	public void CloseWindowAction()
	{
		// The default value, which carries the default CallbackType and no custom data.
		PopupCallbackParameters customDataObject = default(PopupCallbackParameters);
		Gifts.ForEach(delegate(UIAnimatedGift x)
		{
			x.CloseGift();
			x.gameObject.SetActive(false);
			// Clearing the callback stops a gift that is still animating from applying a reward
			// after the popup has closed.
			x.callback = null;
		});
		CloseWindow(customDataObject);
		UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		if (window != null)
		{
			// Restores the HUD that OpenWindow hid.
			window.ShowHUD();
		}
	}
}
