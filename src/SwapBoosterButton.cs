/*
 * Drives the swap booster button like the hammer button, with three differences. Selecting swap
 * changes no input visitor. It enables the BoosterSwap component on SessionAssistant.main. Refresh
 * does nothing while GameController is missing or reports the swap booster locked. Selecting swap
 * deselects the hammer; with no stock a click opens the buy window, and a failed purchase falls
 * back to the bank popup.
 */
using Assets.Scripts.UI.Match3;
using Match3Engine;
using UnityEngine;


public class SwapBoosterButton : MonoBehaviour
{
	public UIBoosterButton uiButton;

	bool _locked;

	public bool lockedAddButton;

	private void Awake()
	{
		// Falls back to a sibling UIBoosterButton before Start's first Refresh.
		if (uiButton == null)
			uiButton = GetComponent<UIBoosterButton>();
	}

	private void Start()
	{
		Refresh();
	}

	public bool Interactable
	{
		get => uiButton.buttonRef.interactable;
		set => uiButton.buttonRef.interactable = value;
	}

	public RectTransform Rect => uiButton.GetComponent<RectTransform>();
	public UITweenMoveAnimation Tween => uiButton.GetComponentInParent<UITweenMoveAnimation>();

	public void OnBoosterAddClick()
	{
		// lockedAddButton blocks every purchase path, including the bank popup's retry.
		if (lockedAddButton) return;
		var price = GameController.Instance.BoostersSettings.GetBoosterPrice(BoosterType.Swap);
		UIBuyBoosterWindow popup = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");
		popup.SetData(BoosterType.Swap, price).OpenPopup(par => { ProcessBuyPopupCallback(par); });
	}

	public void OnButtonClickAction()
	{
		if (ControlAssistant.main._locked)
			return;
		AudioAssistant.Shot("TileTap");
		if (GameController.HasInstance)
		{
			var boosterCount = GameController.Instance.GetBoosterCount(BoosterType.Swap);
			// With no stock the click only offers a purchase and returns; selection is untouched.
			if (boosterCount <= 0)
			{
				if(!lockedAddButton)
				{
					var price = GameController.Instance.BoostersSettings.GetBoosterPrice(BoosterType.Swap);
					UIBuyBoosterWindow popup = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");
					popup.SetData(BoosterType.Swap, price).OpenPopup(par => { ProcessBuyPopupCallback(par); });
				}
				return;
			}

			var isActive = GameController.Instance.IsBoosterSelected(BoosterType.Swap);
			if (isActive)
				GameController.Instance.DeselectBooster(BoosterType.Swap);
			else
			{
				GameController.Instance.SelectBooster(BoosterType.Swap);
				if (GameController.Instance.IsBoosterSelected(BoosterType.Hammer))
					GameController.Instance.DeselectBooster(BoosterType.Hammer);
			}

			// Refresh turns BoosterSwap on or off for the new selection before the panel is
			// refreshed and hidden.
			Refresh();
			HUDController.RefreshBoosterButtons();
			HUDController.HideBoosterButtonsActiv();
		}
	}

	private void ShowBankPopup(int amount)
	{
		var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
		bankPopup.OpenPopup("match3", "boosters_on_level",
		   Gifts.GiftAnaliticsUtils.GetBoosterNameById(BoosterType.Swap), x => OnBoosterAddClick());
	}

	public void Refresh()
	{
		// With no controller, or the booster locked, the button keeps its current look.
		if (!GameController.HasInstance || GameController.Instance.IsBoosterLocked(BoosterType.Swap))
			return;

		var boosterCount = GameController.Instance.GetBoosterCount(BoosterType.Swap);
		var selected = GameController.Instance.IsBoosterSelected(BoosterType.Swap);
		uiButton.SetState(boosterCount, selected);

		if (selected)
		{
			var boosterSwap = SessionAssistant.main.GetComponent<BoosterSwap>();
			// BoosterSwap may be absent, so it is switched only when found.
			if (boosterSwap)
				boosterSwap.enabled = true;

			HUDController.DisablePauseButton();
			HUDController.BlurSlots();
		}
		else
		{
			var boosterSwap = SessionAssistant.main.GetComponent<BoosterSwap>();
			if (boosterSwap)
				boosterSwap.enabled = false;

			// While the hammer is selected, its button owns pause and blur, so they stay disabled.
			if (GameController.Instance.IsBoosterSelected(BoosterType.Hammer))
				return;

			HUDController.EnablePauseButton();
			HUDController.UnblurSlots();
		}
	}

	private void ProcessBuyPopupCallback(PopupCallbackParameters par)
	{
		if (par.CallbackType == PopupCallbackType.Accepted)
		{
			// CustomData is unboxed as an int, with a default of one booster.
			var amount = par.CustomData == null ? 1 : (int) par.CustomData;
			if (!GameController.Instance.TryBuyBoosters(BoosterType.Swap, amount, true))
			{
				ShowBankPopup(amount);
				return;
			}
		}

		// Also reached on decline, so the shown count always matches GameController.
		Refresh();
	}
}
