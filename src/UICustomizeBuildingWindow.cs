/*
 * Lets the player choose a skin for one building from a pooled list of buttons, and previews each
 * choice on the building while the camera is frozen and aimed at it. OpenCustomizeBuildingWindow
 * must run first: it stores the building, its current skin, the free flag and the callback, then
 * rebuilds the list. A click on an element marks it as the selected skin and updates the
 * checkmarks and scales. Accept applies the skin for free or buys it, and decline restores a skin.
 * Every exit goes through CloseCustomizeBuildingWindow, which reports Accepted and unfreezes the
 * camera.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICustomizeBuildingWindow : UIBaseWindow
{
	public UICustomizeBuildingElement customizeBuildingTemplate;

	public Transform customizeBuildingsRoot;

	public UIAdvancedLayoutGroup advancedLayoutGroup;

	public UICustomizeBuildingHint hintElement;

	public GameObject elementsPoolContainer;

	/// <summary>
	/// Set when the window opens and cleared in CloseWindow, so a later close cannot call back an
	/// earlier opener.
	/// </summary>
	private Action<PopupCallbackParameters> _callback;

	private Building _targetBuilding;

	private BuildingSkinOption _skinAfter;

	/// <summary>
	/// Starts as the building's current skin, so accepting without clicking any element applies the
	/// skin the building already has.
	/// </summary>
	private BuildingSkinOption _selectedSkin;

	private bool _freeCustomization;

	public event Action<PopupCallbackParameters> OnClose;

	private List<UICustomizeBuildingElement> _list = new List<UICustomizeBuildingElement>();

	private UIPool<UICustomizeBuildingElement> _elementsPool;

	/// <summary>
	/// When false, options with locked status get no element, so the indices passed to
	/// SelectBuildingSkin count only the skins shown.
	/// </summary>
	public bool includeLockedSkins;

	protected override void CreateWindow()
	{
		base.CreateWindow();
		_elementsPool = new UIPool<UICustomizeBuildingElement>(customizeBuildingTemplate, customizeBuildingsRoot, 3, elementsPoolContainer);
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		hintElement.HideHint();
	}

	public override void CloseWindow()
	{
		_callback = null;
		base.CloseWindow();
	}

	public void OpenCustomizeBuildingWindow(Building building, Action<PopupCallbackParameters> callback, bool freeCustomization = false)
	{
		SwitchWindow(nameId);
		_callback = callback;
		_targetBuilding = building;
		_skinAfter = _targetBuilding.GetCurrentBuildingSkin();
        _selectedSkin = _targetBuilding.GetCurrentBuildingSkin();
        _freeCustomization = freeCustomization;
		Dictionary<string, BuildingSkinOption> skinOptions = _targetBuilding.SkinOptions;
		// Stays frozen until CloseCustomizeBuildingWindow releases it, whichever button closes the
		// window.
		CameraController.Instance.IsFreezed = true;
		_targetBuilding.Object.AimCamera();
		// Clearing before filling drops the previous building's elements and restarts _list
		// indices at zero.
		ClearElements();
		FillElements(skinOptions.Values);
	}

	public void OnAcceptButtonClick()
	{
		if (_freeCustomization)
		{
			_targetBuilding.GetFreeCustomization(_selectedSkin);
			CloseCustomizeBuildingWindow();
			return;
		}
		// The && short-circuits, so BuyCustomiazation runs only for unpurchased skins. When it
		// returns false, the preview goes back to the current skin and the bank popup opens with
		// the skin's building id.
		if (!_selectedSkin.Purchased && !_targetBuilding.BuyCustomiazation(_selectedSkin))
		{
			_targetBuilding.UpdateGameObjectCurrentSkin(BuildingTransitionType.None);
			UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
			window.OpenPopup("location", "customization", _selectedSkin.BuildingId, delegate
			{
			});
		}
		_targetBuilding.TryUpdateCustomization(_selectedSkin);
		CloseCustomizeBuildingWindow();
	}

	public void OnDeclineButtonClick()
	{
		if (_freeCustomization)
		{
			// In free mode, declining applies the building's default skin instead of reverting the
			// preview.
			_targetBuilding.GetFreeCustomization(_targetBuilding.GetDefaultCustomizeSkin());
		}
		else
		{
			_targetBuilding.UpdateGameObjectCurrentSkin(BuildingTransitionType.None);
		}
		CloseCustomizeBuildingWindow();
	}

	public void SelectBuildingSkin(int index)
	{
		// The index is a position in _list, which holds only the created elements in fill order.
		OnElementClick(_list[index]);
	}

	private void ClearElements()
	{
		_elementsPool.DestroyAll();
		_list.Clear();
	}

	private void FillElements(IEnumerable<BuildingSkinOption> skinOptions)
	{
		if (includeLockedSkins)
		{
			foreach (BuildingSkinOption skinOption in skinOptions)
			{
				UICustomizeBuildingElement element = CreateNewElement();
				element.SetSkin(skinOption);
			}
		}
		else
		{
			foreach (BuildingSkinOption unlockedSkinOption in skinOptions)
			{
				if (unlockedSkinOption.status != Shop.Status.locked)
				{
					UICustomizeBuildingElement unlockedElement = CreateNewElement();
					unlockedElement.SetSkin(unlockedSkinOption);
				}
			}
		}
		advancedLayoutGroup.RebuildLayout();
	}

	private UICustomizeBuildingElement CreateNewElement()
	{
        var newElement = _elementsPool.Get(true);
        newElement.transform.SetParent(customizeBuildingsRoot, false);
        // The closure captures this newElement, so each button reports its own element to
        // OnElementClick.
        newElement.button.onClick.AddListener(delegate
		{
			OnElementClick(newElement);
		});
		_list.Add(newElement);
		return newElement;
	}

	private void OnElementClick(UICustomizeBuildingElement element)
	{
		hintElement.ShowHint(element, _freeCustomization);
		// The tween is restarted before it plays, so the hint animation runs from the beginning on
		// every click.
		hintElement.GetComponent<DOTweenAnimation>().DORestartById("showhint");
		hintElement.GetComponent<DOTweenAnimation>().DOPlayById("showhint");
		_selectedSkin = element.SkinOption;
		_targetBuilding.UpdateGameObjectSkin(element.SkinOption.Name, BuildingTransitionType.None);
		// Only alpha is set; each checkmark keeps its own RGB. The clicked item gets alpha 1 and
		// scales to 1.15 over 1.5 s with an OutBack overshoot, and all other items get alpha 0 and
		// scale back to 1.
		Color color = new Color(1f, 1f, 1f, 0f);
		foreach (UICustomizeBuildingElement item in _list)
		{
			color.r = item.checkMark.color.r;
			color.g = item.checkMark.color.g;
			color.b = item.checkMark.color.b;
            color.a = ((item != element) ? 0 : 1);
            item.checkMark.color = color;
			item.transform.DOScale((item != element) ? Vector2.one : (Vector2.one * 1.15f), 1.5f).SetEase(Ease.OutBack);
		}
	}

	private void CloseCustomizeBuildingWindow()
	{
		// The callback always receives Accepted, also after decline or Escape.
		TrackBuildingCustomized();
		if (_callback != null)
		{
			_callback(new PopupCallbackParameters
			{
				CallbackType = PopupCallbackType.Accepted
			});
		}
		CloseWindow();
		CameraController.Instance.IsFreezed = false;
	}

	private void TrackBuildingCustomized()
	{
	}

	/// <summary>
	/// Escape closes through the same path without applying or reverting a skin, so the building
	/// keeps whatever preview is showing.
	/// </summary>
	public override void TryCloseWindowByEscapeButton()
	{
		CloseCustomizeBuildingWindow();
	}
}
