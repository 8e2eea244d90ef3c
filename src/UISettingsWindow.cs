/*
 * Settings window that syncs its toggles and buttons with the audio, push, language, Facebook and
 * Google Play state each time it opens, and routes button clicks to those services. Facebook login
 * completes later: a click subscribes FbLoginCallBack to FacebookActions.OnFbLogin,
 * _fbCallBackIsSetted records the subscription, and both CloseWindow and OnDestroy remove it. Test
 * builds also show the skip-level button and time slider and append the device id to the copied
 * player id. Closing shows the game HUD again when the game window exists.
 */
using Assets.Scripts.Core;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UISettingsWindow : UIBaseWindow, ILocalize
{
	[SerializeField]
	private TMP_Text _fbButtonText;

	[SerializeField]
	private TMP_Text _gpButtonText;

	[SerializeField]
	private GameObject _gpButton;

	[SerializeField]
	private Toggle _musicToggle;

	[SerializeField]
	private Toggle _soundToggle;

	[SerializeField]
	private Toggle _pushToggle;

	[SerializeField]
	private TMP_Text _languageCodeTextElement;

	[SerializeField]
	private GameObject _buttonFacebook;

	public GameObject languageMenu;

	private const string LOG_IN_TEXT_KEY = "SettingsWindow.FBLogIn";

	private const string LOG_OUT_TEXT_KEY = "SettingsWindow.FBLogOut";

	/// <summary>
	/// True while FbLoginCallBack is subscribed to OnFbLogin, so close or destroy removes it once.
	/// </summary>
	private bool _fbCallBackIsSetted;

	private string[] _languages;

	private int _currentLanguageIndex;

	public GameObject skipLevelButton;

	public GameObject timeSlider;

	protected override void CreateWindow()
	{
		base.CreateWindow();

		_languages = Language.languageFilter.ToArray();
    }

	public override void OpenWindow()
	{
		bool isTest = MonoSingleton<GameController>.Instance.GameSettings.IsTest;
		// The debug controls are visible only when the game settings mark a test build.
		skipLevelButton.SetActive(isTest);
		timeSlider.SetActive(isTest);
		base.OpenWindow();

		// Toggles are read back from AudioManager on every open, so changes made elsewhere show
		// up.
		_musicToggle.isOn = MonoSingleton<AudioManager>.Instance.IsMusicOn();
		_soundToggle.isOn = MonoSingleton<AudioManager>.Instance.IsSoundOn();
		UpdatePushButton();

		UpdateLanguageCodeText();
		UpdateFacebookButton();
        UpdateGpButton();
    }

	public override void CloseWindow()
	{
		if (_fbCallBackIsSetted)
		{
			_fbCallBackIsSetted = false;
			FacebookActions.OnFbLogin -= FbLoginCallBack;
		}

		// GetWindow is only called after HasWindow confirms the game window exists, and the HUD is
		// shown again before the base close.
		if (UIMainController.Instance.HasWindow("GameUI"))
		{
			var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			if (gameWindow != null)
			{
				gameWindow.ShowHUD();
			}
		}
		
		base.CloseWindow();
	}

	public override void TryCloseWindowByEscapeButton()
	{
		SwitchWindow(string.Empty);
	}

	private void OnDestroy()
	{
		if (_fbCallBackIsSetted)
		{
			_fbCallBackIsSetted = false;
			FacebookActions.OnFbLogin -= FbLoginCallBack;
		}
	}

	public void ClickFbButtonAction()
	{
		if (FacebookActions.IsFacebookLoggedIn())
		{
			// Logout updates the label at once; after a login click the label changes only when
			// FbLoginCallBack reports success.
			FacebookActions.FacebookLogout();
			_fbButtonText.text = Language.Get(LOG_IN_TEXT_KEY, "Common");
			
		}
		else
		{
			// Removing first keeps repeated clicks from subscribing the callback more than once.
			FacebookActions.OnFbLogin -= FbLoginCallBack;
			FacebookActions.OnFbLogin += FbLoginCallBack;
			_fbCallBackIsSetted = true;
			FacebookActions.LoginToFbWithInternetChecking(FacebookActions.FbLoginRewardedType.None);
		}
	}

	public void ClickGpButtonAction()
	{
		if (GplayServices.Connected)
		{
			GplayServices.Disconnect();
			// The button is hidden after disconnecting, since UpdateGpButton shows it only while
			// connected.
			UpdateGpButton();
		}
	}

	public void FbLoginCallBack(bool succes)
	{
		// A failed login leaves the label on the login text.
		if (succes)
		{
			_fbButtonText.text = Language.Get(LOG_OUT_TEXT_KEY, "Common");
		}
	}

	public void OnSwitchMusic(bool value)
	{
		MonoSingleton<AudioManager>.Instance.SwitchMusic(value, false);
	}

	public void OnSwitchSound(bool value)
	{
		MonoSingleton<AudioManager>.Instance.SwitchSound(value, false);
	}

	public void OnSwitchLanguage()
	{
		languageMenu.SetActive(true);
	}

	public void OnLanguageSwitch()
	{
		// Refreshes the language code and the language-dependent button texts after the language
		// changes.
		UpdateLanguageCodeText();
		UpdateFacebookButton();
		UpdateGpButton();
	}

	public void OnChangeNameButtonClick()
	{
		// Names are limited to 15 characters and the popup starts with the stored name.
		UserInputPopupParameters data = new UserInputPopupParameters()
		{
			Text = Language.Get("SettingsWindow.ChangeName", "Common"),
			CharacterLimit = 15,
			InitialValue = MonoSingleton<GameController>.Instance.GetUserInput("name")
		};

		var uiUserInputPopup = UIMainController.Instance.GetWindow<UIUserInputWindow>("UserInput");
		uiUserInputPopup.OpenPopup(OnNameChanged, data);
	}

	public void OnGetFbIdButtonClick()
	{
		string fId = GameServer.Instance.GetActualId;

		// In test builds the device's unique identifier is appended after a space so both are
		// copied together.
		if (ResourceManager.GetGameSettings().IsTest)
		{
			fId += " " + SystemInfo.deviceUniqueIdentifier;
		}

		UniClipboard.SetText(fId);

		UIBaseWindow copyPopup = UIMainController.Instance.GetWindow("CopyIDPopup");
		copyPopup.OpenWindow();
	}

	public void OnReportIssueButtonClick()
	{
		AppUtils.SendEmailToSupport();
	}

	public void OnRateUsButtonClick()
	{
		// Settings closes first, so the rate popup opens without this window behind it, and its
		// result callback does nothing.
		CloseWindow();
		var uiRateUsPopup = UIMainController.Instance.GetWindow<UIRateUsPopup>("RateUsPopup");
		uiRateUsPopup.OpenPopup("settings", "user", x => { });
	}

	public void OnPushButtonClick()
	{
		// Flips the current push state, then reads it back into the toggle.
		if (GameController.PushEnabled)
		{
			MonoSingleton<GameController>.Instance.DisablePushNotifications();
		}
		else
		{
			MonoSingleton<GameController>.Instance.EnablePushNotifications();
		}

		UpdatePushButton();
	}

	public void OnVisitFacebookButtonClick()
	{
		AppUtils.OpenLinkInNewTab("https://facebook.example/game-page/", false);
	}

	public void OnVisitYoutubeButtonClick()
	{
		AppUtils.OpenLinkInNewTab("https://youtube.example/channel/game-channel", false);
	}

	public void OnVisitInstagramButtonClick()
	{
		AppUtils.OpenLinkInNewTab("https://instagram.example/game-page/", false);
	}

	public void OnVisitTwitterButtonClick()
	{
		AppUtils.OpenLinkInNewTab("https://store.example/apps/details?id=com.example.game", false);
	}

	private void UpdateFacebookButton()
	{
		if (FacebookActions.IsFacebookLoggedIn())
		{
			_fbButtonText.text = Language.Get(LOG_OUT_TEXT_KEY, "Common");
		}
		else
		{
			_fbButtonText.text = Language.Get(LOG_IN_TEXT_KEY, "Common");
		}
	}

	private void UpdateGpButton()
	{
		if (!GplayServices.Connected)
		{
			_gpButton.SetActive(false);
		}
		else
		{
			_gpButton.SetActive(true);
		}
	}

	private void UpdatePushButton()
	{
		_pushToggle.isOn = GameController.PushEnabled;
	}

	private void UpdateLanguageCodeText()
	{
		_languageCodeTextElement.text = Language.CurrentLanguage().ToString();
	}

	private void OnNameChanged(PopupCallbackParameters obj)
	{
		string dataString = obj.CustomData as string;
		// Only an accepted, non-empty name is stored and saved; cancelling or an empty entry
		// changes nothing.
		if (obj.CallbackType == PopupCallbackType.Accepted && !string.IsNullOrEmpty(dataString))
		{
			MonoSingleton<GameController>.Instance.SetUserInput("name", dataString);
			MonoSingleton<StorageController>.Instance.SaveAll(false);
		}
	}
}
