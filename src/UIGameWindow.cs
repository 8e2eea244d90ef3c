/*
 * Drives the main in-game HUD: it mirrors the hearts and soft-currency counts held by the
 * GameController singleton, runs a once-per-second hearts recovery timer, and routes HUD buttons
 * to other windows fetched by name from UIMainController. The first full draw happens in
 * UpdateElements, either right away in CreateWindow when storage is ready or later on
 * ProgressLoaded. After that, change events update single labels, and OnDestroy removes the same
 * handlers. Opening level, journal, cutscene or customization windows hides the bottom and/or top
 * HUD groups. The customization wrappers restore the HUD through ShowDefaultPanel when their
 * window reports back.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIGameWindow : UISimpleWindow, ILocalize
{
	public delegate void ProgressAnimationsCallBack();

	public TMP_Text heartsCountTextElement;

	public TMP_Text heartsTimerTextElement;

	public UIUpdater timerUpdater;

	public UIDialogueBubble dialogueBubble;

	public UIBubbles bubbles;

	public UIElementBaseAnimation journalButtonAnimation;

	public UIElementBaseAnimation match3LevelButtonAnimation;

	public UIElementBaseAnimation topElementsAnimation;

	public UIBlackoutScreen blackoutScreen;

	public UINotificationsPanel notificationsPanel;

	public UIBuildingIconsContainer iconsContainer;

	public UIQuestNotification questNotification;

	public UIBankPopup uiBankPopup;

	[SerializeField]
	private GameObject _gpButton;

	public GameObject hudElements;

	public GameObject additionalMatch3Play;

	[SerializeField]
	private GameObject match3TestPanel;

	public UICurrencyController currencyController;

	private bool _isBottomElementsShown = true;

	/// <summary>
	/// Static, and reset to zero by PlayCoinAnimation.
	/// </summary>
	public static int LastMoneyChange;

	/// <summary>
	/// Static, and reset to zero by PlayStarAnimation.
	/// </summary>
	public static int LastKeysChange;

	/// <summary>
	/// Scratch field, overwritten for each item in UpdateCurrencysCount.
	/// </summary>
	private string text;

	/// <summary>
	/// Static. AnimationsCompleted invokes it and then removes every subscriber, so each
	/// subscription fires at most once.
	/// </summary>
	public static event ProgressAnimationsCallBack OnAnimationsCompleted;

	protected override void CreateWindow()
	{
		base.CreateWindow();
		// When storage is missing or not ready, the first draw waits for ProgressLoaded; otherwise
		// it happens now. In both cases the change handlers below are attached.
		if (!MonoSingleton<StorageController>.HasInstance || !MonoSingleton<StorageController>.Instance.isReady)
		{
			MonoSingleton<GameController>.Instance.ProgressLoaded += OnProgressLoaded;
		}
		else
		{
			UpdateElements();
		}
		MonoSingleton<GameController>.Instance.HeartsChanged += OnHeartsChanged;
		MonoSingleton<GameController>.Instance.CoinsChanged += OnCoinsChanged;
		// OnCurrencyChanged passes the currency type, so it binds to the two-argument
		// OnCoinsChanged overload, which refreshes whichever label changed. CoinsChanged binds to
		// the one-argument overload, which refreshes only coins.
		MonoSingleton<GameController>.Instance.OnCurrencyChanged += OnCoinsChanged;
		MonoSingleton<GameController>.Instance.StarsChanged += OnStarsChanged;
		MonoSingleton<GameController>.Instance.OnUpdateCurrencyChanged += UpdateCurrencysCount;
		GameSettings gameSettings = MonoSingleton<GameController>.Instance.GameSettings;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	private void OnDestroy()
	{
		// Unsubscribes only while a GameController instance exists. Removing a handler that was
		// never added, such as ProgressLoaded when storage was already ready, has no effect on a
		// C# event.
		if (MonoSingleton<GameController>.HasInstance)
		{
			MonoSingleton<GameController>.Instance.ProgressLoaded -= OnProgressLoaded;
			MonoSingleton<GameController>.Instance.HeartsChanged -= OnHeartsChanged;
			MonoSingleton<GameController>.Instance.CoinsChanged -= OnCoinsChanged;
			MonoSingleton<GameController>.Instance.StarsChanged -= OnStarsChanged;
			MonoSingleton<GameController>.Instance.OnCurrencyChanged -= OnCoinsChanged;
			MonoSingleton<GameController>.Instance.OnUpdateCurrencyChanged -= UpdateCurrencysCount;
		}
	}

	public override void TryCloseWindowByEscapeButton()
	{
		UIMainController.Instance.ShowQuitGameWindow();
	}

	public void UpdateMatch3Button()
	{
		// Does nothing unless both objects are assigned. The extra level button appears only when
		// the journal reports an unlocked animal area, and the test panel only when game settings
		// mark a test build.
		if (!(additionalMatch3Play == null) && !(match3TestPanel == null))
		{
			bool flag = MonoSingleton<GameController>.Instance.Journal.UnlockAnyAnimalArea();
			additionalMatch3Play.SetActive(flag);
			match3TestPanel.SetActive(ResourceManager.GetGameSettings().IsTest);
		}
	}

	public void OnHeartsButtonClick()
	{
		// With hearts at or above maxHearts the lives popup opens; otherwise the GetMoreLives
		// window opens.
		if (MonoSingleton<GameController>.Instance.GetHearts() >= ResourceManager.GetGameSettings().maxHearts)
		{
			UILivesPopup window = UIMainController.Instance.GetWindow<UILivesPopup>("LivesPopup");
			window.OpenPopup(delegate
			{
			});
		}
		else
		{
			UIMoreLivesPopUp window2 = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
			window2.OpenWindow();
		}
	}

	public void OnCoinsButtonClick()
	{
		// When online, the HUD is hidden and the IAP source, source type and item are reset to
		// default values before the bank opens. When offline, the lost-connection popup opens and
		// its callback shows the HUD again.
		if (GameServer.Instance.IsOnline())
		{
			HideHUD();
			MonoSingleton<IapController>.Instance.CurrentSourceID = "none";
			MonoSingleton<IapController>.Instance.CurrentSourceTypeID = "default";
			MonoSingleton<IapController>.Instance.CurrentItemID = "none";
			UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
			window.OpenPopup(delegate
			{
			});
		}
		else
		{
			UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnection(delegate
			{
				ShowHUD();
			});
		}
		UnityEngine.Debug.Log("Connect:" + GameServer.Instance.IsOnline());
	}

	public void OnStarsButtonClick()
	{
		UIMainController.Instance.GetWindow("ReceiveKeys").OpenWindow();
	}

	public void OnCurrencyButtonClick(SoftCurrencyType currencyType)
	{
		UIReceiveCurrencyPopup receiveCurrencyPopup = UIMainController.Instance.GetWindow<UIReceiveCurrencyPopup>("ReceiveCurrencyPopup");
		receiveCurrencyPopup.currencyType = currencyType;
		receiveCurrencyPopup.OpenWindow();
	}

	public void OnSettingsButtonClick()
	{
		SwitchChildWindow("Settings");
		HideHUD();
	}

	public void OnShareButtonClick()
	{
		SharingItem item = MonoSingleton<SharingManager>.Instance.settings.GetItem(SharingManager.SharingType.Zoo);
		UIZooShareWindow window = UIMainController.Instance.GetWindow<UIZooShareWindow>("ZooShareWindow");
		string title = Language.Get(item.title, "Facebook");
		string subject = Language.Get(item.subject, "Facebook");
		string text = Language.Get(item.body, "Facebook");
		string imagePath = item.imagePath;
		window.SetData(title, subject, text, imagePath, null);
		UnityAction onCaptureScreenShot = null;
		// Hides the dialogue bubble when the share window captures its screenshot.
		// Delegate.Combine appends this handler to any already attached.
		onCaptureScreenShot = delegate
		{
			dialogueBubble.gameObject.SetActive(false);
			onCaptureScreenShot = null;
		};
		window.onCaptureScreenShot = (UnityAction)Delegate.Combine(window.onCaptureScreenShot, onCaptureScreenShot);
		SwitchWindow("ZooShareWindow");
		HideHUD();
		window.SetActionOnClose(ShowHUD);
	}

	public void OnGpButtonClick()
	{
		// When not connected, ShowAchievementsUI is passed to InitAndConnect as the callback to
		// run.
		if (GplayServices.Connected)
		{
			Social.Active.ShowAchievementsUI();
		}
		else
		{
			GplayServices.InitAndConnect(true, Social.Active.ShowAchievementsUI);
		}
	}

	private void TryeShowMaxMatch3LevelPopup(Match3Engine.Match3Type type, string match3Key)
	{
		// The max-level popup appears only for this one key; the type argument plays no part.
		if (match3Key == "L2_Q5_NewFaces")
		{
			UIMaxMatch3LevelPopup window = UIMainController.Instance.GetWindow<UIMaxMatch3LevelPopup>("MaxMatch3LevelPopup");
			window.blockType = UIMaxMatch3LevelPopup.BlockProgressType.Level;
			window.OpenPopup(delegate
			{
			});
		}
	}

	public void OnStartMatch3ButtonClick(Match3Engine.Match3Type type, string key)
	{
		// Ignored while the cutscene ActionManager is running. The key is stored and saved before
		// LevelLoadController gets the quest id, type and level number 0. Then boosters are
		// cleared and the task window opens.
		if (!MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
		{
			int maxLevel = MonoSingleton<GameController>.Instance.GetMaxMatch3Level(key, type);
			int currentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(key, type);
			TryeShowMaxMatch3LevelPopup(type, key);
			MonoSingleton<StorageController>.Instance.Progress.Match3Key = key;
			MonoSingleton<StorageController>.Instance.SaveAll(false);

            Match3Engine.LevelLoadController.SetQuestId(key);
            Match3Engine.LevelLoadController.SetMatch3Type(type);
            Match3Engine.LevelLoadController.SetLevelNumber(0);

			UIMatch3TaskWindow window = UIMainController.Instance.GetWindow<UIMatch3TaskWindow>("TasksForLevel");
			MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
			window.OpenWindow();
			HideBottomElements();
		}
	}

	public void OnStartMatch3ButtonClick(string questId)
	{
		// This overload starts no level: it completes the quest only when its status is Available.
		// Other statuses are ignored, and unknown ids are logged.
		Quest questByName = MonoSingleton<QuestSystem>.Instance.GetQuestByName(questId);
		if (questByName != null)
		{
			if (questByName.Status == Quest.State.Available)
			{
				questByName.Complete(false, true);
			}
		}
		else
		{
			UnityEngine.Debug.LogError("Not found quest: " + questId);
		}
	}

	public void OnBusinessButtonClick()
	{
		UIBusinessWindow window = UIMainController.Instance.GetWindow<UIBusinessWindow>("Business");
		window.OpenWindow();
	}

	public void OnStartQuestMatch3ButtonClick(Quest quest)
	{
		// All windows close before the cutscene check, so during a cutscene the windows still
		// close but no level is prepared. The type is always Additional.
		UIMainController.Instance.CloseAllWindow();
		Match3Engine.Match3Type match3Type = Match3Engine.Match3Type.Additional;
		if (!MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
		{
			TryeShowMaxMatch3LevelPopup(match3Type, quest.Id);
			MonoSingleton<StorageController>.Instance.Progress.Match3Key = quest.Id;
			MonoSingleton<StorageController>.Instance.SaveAll(false);

            Match3Engine.LevelLoadController.SetQuestId(quest.Id);
            Match3Engine.LevelLoadController.SetMatch3Type(match3Type);
            Match3Engine.LevelLoadController.SetLevelNumber(0);

			UIMatch3TaskWindow window = UIMainController.Instance.GetWindow<UIMatch3TaskWindow>("TasksForLevel");
			MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
			window.OpenWindow();
			HideBottomElements();
		}
	}

	public void ShowDefaultPanel()
	{
		// Shows the default child panel and both HUD groups; the customization wrappers call this
		// after their callback.
		SwitchChildWindow(string.Empty);
		ShowHUD();
	}

	public void OpenCutScene(UIAnimationMode mode = UIAnimationMode.Default)
	{
		UICharacterDialogueWindow window = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
		window.OpenCutScene();
		HideBottomElements(mode);
		HideTopElements();
	}

	public void OpenCustomizeBuildingWindow(Building building, Action<PopupCallbackParameters> callback, bool freeCustomization = false)
	{
		UICustomizeBuildingWindow window = UIMainController.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
		// The caller's callback runs first and ShowDefaultPanel runs after it. The wrapped window
		// always reports Accepted.
		window.OpenCustomizeBuildingWindow(building, delegate(PopupCallbackParameters x)
		{
			callback(x);
			ShowDefaultPanel();
		}, freeCustomization);
		HideBottomElements();
	}

	public void OpenCustomizeShopBuildingWindow(Building building, Action<PopupCallbackType> callback, bool freeCustomization = false)
	{
		UICustomizeBuildingShopWindow window = UIMainController.Instance.GetWindow<UICustomizeBuildingShopWindow>("CustomizeBuildingShop");
		// The shop window gets the wrapped callback and is opened separately with OpenWindow.
		window.OpenBuildingShopWindow(delegate(PopupCallbackType x)
		{
			callback(x);
			ShowDefaultPanel();
		});
		window.OpenWindow();
		HideBottomElements();
	}

	public void OpenJournal()
	{
		// Refuses while a cutscene runs. ForceOpenJournal skips this check, also hides the bottom
		// group, and leaves other windows open.
		if (!MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
		{
			HideHUD();
			UIMainController.Instance.CloseAllWindow();
			UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
		}
	}

	public void ForceOpenJournal()
	{
		HideBottomElements();
		HideHUD();
		UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
	}

	public void OnLanguageSwitch()
	{
		// Redrawn because the hearts-full text comes from the language tables.
		UpdateHeartsCount();
	}

	public void ShowHUD()
	{
		ShowBottomElements();
		ShowTopElements();
	}

	public void HideHUD()
	{
		HideBottomElements();
		HideTopElements();
	}

	public void ShowHUDElements()
	{
		hudElements.SetActive(true);
		// Level-button visibility is recomputed every time the HUD elements are shown again.
		UpdateMatch3Button();
	}

	public void HideHUDElements()
	{
		hudElements.SetActive(false);
	}

	private void UpdateElements()
	{
		// The currency items are built before UpdateCurrencysCount writes counts into them.
		currencyController.GenerateCurrency(this);
		UpdateHeartsCount();
		UpdateCurrencysCount();
		UpdateMatch3Button();
		_gpButton.SetActive(true);
	}

	private void UpdateHeartsCount()
	{
		heartsCountTextElement.text = MonoSingleton<GameController>.Instance.GetHearts().ToString();
		// Below the hearts limit, the updater rewrites the countdown every 1 s. At the limit it
		// stops and the label shows the localized full text. This runs on every HeartsChanged
		// event, so the updater is started again each time.
		if (!MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
		{
			timerUpdater.StartUpdater(delegate
			{
				heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
			}, 1f);
		}
		else
		{
			timerUpdater.StopUpdater();
			heartsTimerTextElement.text = Language.Get("HUD.HeartsFull", "Common");
		}
	}

	private string GetHeartRecoveryTimeLeftString()
	{
		// Takes whole seconds. For example, 3725 s gives Hours 1, so the label reads "01:02:05";
		// 125 s gives Hours 0, so it reads "02:05".
		TimeSpan timeSpan = new TimeSpan(0, 0, MonoSingleton<GameController>.Instance.GetHeartRecoveryTimeLeft());
		return (timeSpan.Hours != 0) ? string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds) : string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
	}

	private void UpdateCurrencysCount()
	{
		foreach (KeyValuePair<int, UICurrencyItem> item in currencyController.items)
		{
			// Each item's label is filled from GameController by that item's own currency type.
			text = MonoSingleton<GameController>.Instance.GetCurrency(item.Value.type).ToString();
			item.Value.SetText(text);
		}
	}

	private void UpdateCurrencyCount(SoftCurrencyType type)
	{
		currencyController.GetCurrencyItem(type).SetText(MonoSingleton<GameController>.Instance.GetCurrency(type).ToString());
	}

	private void UpdateCoinsCount()
	{
		UpdateCurrencyCount(SoftCurrencyType.Coins);
	}

	private void UpdateStarsCount()
	{
		UpdateCurrencyCount(SoftCurrencyType.Stars);
	}

	private void PlayCoinAnimation()
	{
		UICurrencyItem currencyItem = currencyController.GetCurrencyItem(SoftCurrencyType.Coins);
		Vector3 localPosition = currencyItem.GetIconTransform().localPosition;
		Vector3 localPosition2 = currencyItem.GetIconTransform().localPosition;
		// The middle waypoint lies a quarter of the way along x and halfway along y between the
		// two points. For example, start (0,0) and end (100,40) give (25,20). The CatmullRom path
		// runs for 1 s after a 1 s delay, and the object is hidden when it completes.
		Vector3 vector = new Vector3((localPosition2.x - localPosition.x) / 4f + localPosition.x, localPosition.y + (localPosition2.y - localPosition.y) / 2f);
		Vector3[] path = new Vector3[3]
		{
			localPosition,
			vector,
			localPosition2
		};
		Transform rewardedCoinsAnimation = currencyItem.rewardedAnimation;
		rewardedCoinsAnimation.gameObject.SetActive(true);
		rewardedCoinsAnimation.DOLocalPath(path, 1f, PathType.CatmullRom).SetDelay(1f).OnComplete(delegate
		{
			rewardedCoinsAnimation.gameObject.SetActive(false);
		});
		LastMoneyChange = 0;
	}

	private void PlayStarAnimation()
	{
		Vector3 localPosition = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).GetIconTransform().localPosition;
		Vector3 localPosition2 = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).GetIconTransform().localPosition;
		Vector3 vector = new Vector3((localPosition2.x - localPosition.x) / 4f + localPosition.x, localPosition.y + (localPosition2.y - localPosition.y) / 2f);
		Vector3[] path = new Vector3[3]
		{
			localPosition,
			vector,
			localPosition2
		};
		// The stars tween moves the item's rewardedAnimation transform, which is shown for the
		// tween and hidden when it completes.
		Transform rewardedStarsAnimation = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).rewardedAnimation;
		rewardedStarsAnimation.gameObject.SetActive(true);
		rewardedStarsAnimation.DOLocalPath(path, 1f, PathType.CatmullRom).SetDelay(1f).OnComplete(delegate
		{
			rewardedStarsAnimation.gameObject.SetActive(false);
		});
		LastKeysChange = 0;
	}

	private void OnProgressLoaded(GameEventArgs args)
	{
		UpdateElements();
	}

	private void OnHeartsChanged(ValueChangedArgs<int> args)
	{
		UpdateHeartsCount();
	}

	private void OnCoinsChanged(SoftCurrencyType type, ValueChangedArgs<int> args)
	{
		UpdateCurrencyCount(type);
	}

	private void OnCoinsChanged(ValueChangedArgs<int> args)
	{
		UpdateCoinsCount();
	}

	private void OnStarsChanged(ValueChangedArgs<int> args)
	{
		UpdateStarsCount();
	}

	public void HideBottomElements(UIAnimationMode mode = UIAnimationMode.Default)
	{
		// The animation mode reaches only the level button; the journal button always uses its
		// default hide.
		journalButtonAnimation.HideElement();
		match3LevelButtonAnimation.HideElement(mode);
		notificationsPanel.gameObject.SetActive(false);
	}

	public void ShowBottomElements()
	{
		journalButtonAnimation.ShowElement();
		match3LevelButtonAnimation.ShowElement();
		notificationsPanel.gameObject.SetActive(true);
	}

	private void HideTopElements()
	{
		topElementsAnimation.HideElement();
	}

	private void ShowTopElements()
	{
		topElementsAnimation.ShowElement();
	}

	protected virtual void AnimationsCompleted()
	{
		// The delegate is copied to a local before the null check. The static event is cleared
		// afterwards, so later completions need fresh subscriptions.
		UIGameWindow.ProgressAnimationsCallBack onAnimationsCompleted = UIGameWindow.OnAnimationsCompleted;
		if (onAnimationsCompleted != null)
		{
			onAnimationsCompleted();
		}
		UIGameWindow.OnAnimationsCompleted = null;
	}
}
