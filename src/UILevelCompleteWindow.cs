/*
 * Shows the win screen for a finished match-3 level and animates its coin reward into the HUD coin
 * counter. SetData must run first: it records the coin reward and the finish data, and fills the
 * level progress bar. OpenWindow then captures a share screenshot, hides the HUD and starts two
 * coroutines, one that counts the bonus values and flies coins to the HUD counter and one that
 * launches fireworks. Both coroutines wait until the window's own transition and the HUD user
 * panel animation have finished. Every tween and coroutine is tracked so RefreshWindow can stop
 * them and reset the counters on enable, disable, close and test replay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using DG.Tweening;
using Match3Engine;
using Match3Level;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class UILevelCompleteWindow : UIBaseWindow
{
	/// <summary>
	/// Canvas sort orders for currency icons: a bonus item is raised to OverSortOrder while it
	/// counts, and RefreshWindow sets templateReward back to DefaultSortOrder.
	/// </summary>
	private const int DefaultSortOrder = 50;
	private const int OverSortOrder = 52;
	public TMP_Text LevelNum;
	public TMP_Text CoinsCount;
	public Transform CoinPoint;
	public Transform KeyPoint;
	public Image KeyObject;
	public Image shareIcon;
	public Button btnContinue;
	public Button btnContinueTest;
	public Slider progressBarSlider;
	public TMP_Text countBar;
	public UICurrencyItem[] bonusItems;
	public UICurrencyItem templateReward;
	public Button ButtonRetryPlay;
	public GameObject CoinPrefab;
	public GameObject KeyPrefab;
	public GameObject sharingButton;
	[Header("Shine Animation")]
	[SerializeField]
	private GameObject[] shineEffects;
	[Header("Coins Animation Settings")]
	[SerializeField]
	private GameObject coinPrefab;
	[SerializeField]
	private GameObject coinShine;
	/// <summary>
	/// Caps the number of coin objects PlayAnimationCoins spawns, not the reward itself; a reward
	/// of 250 with a cap of 20 flies 20 coins but still counts all 250.
	/// </summary>
	[SerializeField]
	private int maxCointsCount;
	[SerializeField]
	private float speedCoinFall;
	/// <summary>
	/// When true, each bonus count lasts durationSetText; otherwise it lasts value / countingSpeed,
	/// so a value of 30 at a speed of 15 takes 2 seconds.
	/// </summary>
	[SerializeField]
	private bool isTimeSetText;
	[SerializeField]
	private float countingSpeed;
	[SerializeField]
	private float durationSetText;
	[SerializeField]
	private float delayBetweenCoins;
	[SerializeField]
	private float delayBeforStartFallToEnd;
	[SerializeField]
	private float fadeDuration;
	[SerializeField]
	private float delayBetweenCounts;
	[SerializeField]
	private AnimationCurve coinFallAnimation;
	[SerializeField]
	private Transform coinsSource;
	[SerializeField]
	private ParticleSystem boomParticle;
	[Header("Firework Animation Settings")]
	[SerializeField]
	private Transform fireworkPivot;
	[SerializeField]
	private int fireworkCount;
	[SerializeField]
	private float fireworkAngle;
	[SerializeField]
	private float fireworkBoomDuration;
	[SerializeField]
	private Vector2 fireworkMinMaxSpeed;
	[SerializeField]
	private Vector2 fireworkMinMaxWidth;
	[SerializeField]
	private Vector2 fireworkMinMaxHeight;
	[SerializeField]
	private Vector2 fireworkMinMaxDelay;
	[SerializeField]
	private AnimationCurve fireworkFlyingCurve;
	[Header("Emma Animation")]
	[SerializeField]
	private SkeletonGraphic emmaAnimation;
	[SerializeField]
	[SpineAnimation("", "", true, dataField = "emmaAnimation")]
	private string startAnimationName;
	[SerializeField]
	[SpineAnimation("", "", true, dataField = "emmaAnimation")]
	private string loopAnimationName;
	/// <summary>
	/// Each SetData call appends one coin entry. ApplyProgress passes the list to
	/// CompleteMatch3Level, and OnDisable empties it.
	/// </summary>
	protected List<LevelReward> rewardsData = new List<LevelReward>();
	/// <summary>
	/// White with zero alpha. templateReward's text and icon are set to this and fade up to alpha 1
	/// before the coins fly.
	/// </summary>
	private readonly Color AppearCoinColor = new Color(1f, 1f, 1f, 0f);
	private SoftCurrencyType MainRewardType = SoftCurrencyType.Coins;
	private int _starsCount;
	/// <summary>
	/// Reset by OpenWindow and set by ApplyProgress, so the reward is granted and saved at most
	/// once per opening.
	/// </summary>
	private bool _applyProgress;
	private bool isAnimationPlayed;
	/// <summary>
	/// Handles kept so RefreshWindow can stop running animations; starting them again without
	/// stopping would leave two coroutines driving the same counters and coins.
	/// </summary>
	private Coroutine _currentPlayAnimationsCoroutine;
	private readonly List<Coroutine> _coroutines = new List<Coroutine>();
	private readonly List<Tween> _startedTweens = new List<Tween>();
	private readonly List<GameObject> _coins = new List<GameObject>();
	private Coroutine _currentFireworkCoroutine;
	private UICurrencyItem lastUICurrencyItem;
	private LevelFinishData currentLevelFinishData;
	private int level;
	private Quest quest;
	/// <summary>
	/// Latest share screenshot. The callback destroys the previous texture before storing a new
	/// one, and OnShareButtonClick hands this reference to the share window.
	/// </summary>
	private Texture2D texture;

	/// <summary>
	/// Resets first so a re-enabled window shows no leftover coins, fireworks or counts from an
	/// earlier run.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		RefreshWindow();
	}

	/// <summary>
	/// Stops all animations and drops the reward list, so the next showing needs a fresh SetData.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		RefreshWindow();
		rewardsData.Clear();
	}

	/// <summary>
	/// SetPreviousCoinsResult runs before the coin coroutine starts, so the HUD label shows
	/// GetCoins() and the animation then counts it up by the reward.
	/// </summary>
	public override void OpenWindow()
	{
		base.OpenWindow();
		_applyProgress = false;
		GameSettings gameSettings = MonoSingleton<GameController>.Instance.GameSettings;
		sharingButton.SetActive(gameSettings.sharingSettings.enableMatch3Share);
		if (gameSettings.sharingSettings.enableMatch3Share)
		{
			// The won board, the picture the level's share shows and posts.
			StartCoroutine(MonoSingleton<SharingManager>.Instance.GetScreenShot(MonoSingleton<SharingManager>.Instance.settings.GetItem(SharingManager.SharingType.Match3).imagePath,
				MonoSingleton<FieldCamera>.Instance.Camera, true, result =>
				{
					if (texture != null)
					{
						Destroy(texture);
					}
					texture = result;
				}));
		}
		PlayEmmaAnimation();
		HUDController.HideHUD();
		HUDController.ShowInventory();
		HUDController.DisableButtons();
		AudioAssistant.ShotWithFadeMusic("YouWin", 0.5f, 3f, -3f);
		ButtonRetryPlay.gameObject.SetActive(false);
		SetPreviousCoinsResult();
		_currentPlayAnimationsCoroutine = StartCoroutine(PlayAnimationCoins());
		_currentFireworkCoroutine = StartCoroutine(PlayFireworkAnimation());
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		RefreshWindow();
	}

	/// <summary>
	/// Progress bar example: current level 7 of 40 gives the range 0..40 with value 7 and the text
	/// "7/40". Continue is shown only while this level is below the highest match-3 level for the
	/// quest, and the test continue button is always hidden here.
	/// </summary>
	public void SetData(LevelFinishData st)
	{
		isAnimationPlayed = false;
		int maxMatch3Level = MonoSingleton<GameController>.Instance.GetMaxMatch3Level(LevelLoadController.QuestId, LevelLoadController.Match3Type);
		QuestGroup questGroupByQuestName = MonoSingleton<QuestSystem>.Instance.GetQuestGroupByQuestName(LevelLoadController.QuestId);
		int currentLevel = questGroupByQuestName.GetCurrentLevel(LevelLoadController.QuestId, LevelLoadController.LevelNumber);
		Slider component = progressBarSlider.GetComponent<Slider>();
		int totalMatch3Levels = questGroupByQuestName.GetTotalMatch3Levels();
		LevelReward item = new LevelReward
		{
			type = SoftCurrencyType.Coins,
			count = st.GetAmount()
		};
		rewardsData.Add(item);
		currentLevelFinishData = st;
		level = LevelLoadController.LevelNumber;
		component.minValue = 0f;
		component.maxValue = totalMatch3Levels;
		component.value = currentLevel;
		countBar.text = $"{currentLevel}/{totalMatch3Levels}";
		LevelNum.text = Language.Get("LevelCompleteWindow.LevelCompleted", "Match3");
		UICurrencyItem[] array = bonusItems;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].SetType(SoftCurrencyType.Coins);
		}
		templateReward.SetType(SoftCurrencyType.Coins);
		btnContinue.gameObject.SetActive(level < maxMatch3Level);
		btnContinueTest.gameObject.SetActive(false);
	}

	/// <summary>
	/// Resets the window, then restarts only the animations whose handle is set. Handles are not
	/// cleared after stopping, so this replays whatever OpenWindow has started at least once.
	/// </summary>
	public void TestPlayAnimationCoins()
	{
		RefreshWindow();
		if (_currentPlayAnimationsCoroutine != null)
		{
			_currentPlayAnimationsCoroutine = StartCoroutine(PlayAnimationCoins());
		}
		if (_currentFireworkCoroutine != null)
		{
			_currentFireworkCoroutine = StartCoroutine(PlayFireworkAnimation());
		}
	}

	/// <summary>
	/// Called at most once per opening; later calls do nothing until OpenWindow clears the flag.
	/// </summary>
	public void ApplyProgress()
	{
		if (!_applyProgress)
		{
			_applyProgress = true;
			MonoSingleton<GameController>.Instance.CompleteMatch3Level(rewardsData);
			MonoSingleton<StorageController>.Instance.SaveAll(true);
		}
	}

	/// <summary>
	/// Ignored while the window is not visible. If a booster-unlock popup opens, LoadLocation
	/// becomes its callback; otherwise it runs here, so it runs exactly once on either path.
	/// </summary>
	public void ButtonLocationAction()
	{
		if (!IsWindowVisible())
		{
			return;
		}
		CompleteLevel();
		if (!TryOpenUnlockBoosterPopup(delegate
		{
			LoadLocation();
		}))
		{
			LoadLocation();
		}
	}

	/// <summary>
	/// Same pattern as ButtonLocationAction, but the action that follows is LoadNextLevel.
	/// </summary>
	public void ButtonContinueAction()
	{
		if (!IsWindowVisible())
		{
			return;
		}
		CompleteLevel();
		if (!TryOpenUnlockBoosterPopup(delegate
		{
			LoadNextLevel();
		}))
		{
			LoadNextLevel();
		}
	}

	/// <summary>
	/// Falls back to LoadLocation when this level is not below the highest available one. With the
	/// test-play flag set, it passes control to ButtonContinueTestAction. Otherwise it hides this
	/// window at once, clears the selected boosters and opens the level task window.
	/// </summary>
	public void LoadNextLevel()
	{
		int highestMatch3Level = MonoSingleton<GameController>.Instance.GetMaxMatch3Level(LevelLoadController.QuestId, LevelLoadController.Match3Type);
		if (level < highestMatch3Level)
		{
			if (MonoSingleton<TestFunctionality>.HasInstance && MonoSingleton<TestFunctionality>.Instance.isUseTestPlayLevel)
			{
				ButtonContinueTestAction();
				return;
			}
			LevelLoadController.SetLevelNumber(0);
			HideWindowImmediately();
			UIMatch3TaskWindow window = UIMainController.Instance.GetWindow<UIMatch3TaskWindow>("TasksForLevel");
			MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
			window.OpenWindow();
		}
		else
		{
			LoadLocation();
		}
	}

	/// <summary>
	/// Closing first runs RefreshWindow through CloseWindow, so animations are stopped before the
	/// match-3 level is quit.
	/// </summary>
	private void LoadLocation()
	{
		CloseWindow();
		MonoSingleton<GameController>.Instance.QuitMatch3Level();
	}

	/// <summary>
	/// Kills every tracked tween, skipping null entries, then clears the list so later kills do not
	/// touch stale tweens.
	/// </summary>
	private void StopAllTweens()
	{
		if (_startedTweens != null)
		{
			for (int i = 0; i < _startedTweens.Count; i++)
			{
				Tween tween = _startedTweens[i];
				if (tween != null)
				{
					tween.Kill();
				}
			}
			_startedTweens.Clear();
		}
	}

	/// <summary>
	/// Looks up the booster tied to the next level (LevelNumber + 1). Returns true only when the
	/// settings unlock a booster there and the saved data does not yet mark it unlocked; in that
	/// case it hides this window, reports the achievement and opens the popup with action as its
	/// callback. On false the caller must continue by itself.
	/// </summary>
	private bool TryOpenUnlockBoosterPopup(Action<PopupCallbackParameters> action)
	{
		BoosterType boosterType;
		if (MonoSingleton<GameController>.Instance.BoostersSettings.IsNewBoosterUnlocked(LevelLoadController.LevelNumber + 1, LevelLoadController.Match3Type, LevelLoadController.QuestId, out boosterType))
		{
			if (!MonoSingleton<StorageController>.Instance.data.fueData.IsBoosterUnlocked(boosterType))
			{
				HideWindowImmediately();
				MonoSingleton<Achievements>.Instance.BoosterUnlocked(boosterType);
				UIMainController.Instance.GetWindow<UIBoosterUnlockedWindow>("BoosterUnlocked").SetData(boosterType).OpenPopup(action);
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Escape acts like the continue button.
	/// </summary>
	public override void TryCloseWindowByEscapeButton()
	{
		ButtonContinueAction();
	}

	/// <summary>
	/// Localized title, subject and body come from the Match3 sharing item, with the screenshot
	/// captured in OpenWindow passed as the texture.
	/// </summary>
	public void OnShareButtonClick()
	{
		UIMatch3ShareWindow window = UIMainController.Instance.GetWindow<UIMatch3ShareWindow>("Match3ShareWindow");
		SharingItem item = MonoSingleton<SharingManager>.Instance.settings.GetItem(SharingManager.SharingType.Match3);
		window.SetData(Language.Get(item.title, "Facebook"), Language.Get(item.subject, "Facebook"), Language.Get(item.body, "Facebook"), item.imagePath);
		window.texture = texture;
		// Opened over this window, which keeps its rewards (OnDisable clears them) until the player leaves it.
		window.OpenWindow();
	}

	/// <summary>
	/// Most coins have already destroyed themselves when they land; Unity's null check skips those,
	/// and the list is cleared for the next run.
	/// </summary>
	private void DeleteAllCoins()
	{
		foreach (GameObject coin in _coins)
		{
			if (coin != null)
			{
				UnityEngine.Object.Destroy(coin);
			}
		}
		_coins.Clear();
	}

	/// <summary>
	/// Sets the HUD coin label to the stored coin total, the value the fly animation counts up
	/// from.
	/// </summary>
	private void SetPreviousCoinsResult()
	{
		int coins = MonoSingleton<GameController>.Instance.GetCoins();
		UICurrencyItem currencyItem = MonoSingleton<HUDController>.Instance.currencyController.GetCurrencyItem(MainRewardType);
		currencyItem.SetText(coins.ToString());
	}

	/// <summary>
	/// Tweens and coroutines are stopped before the objects they drive are destroyed, so no
	/// callback runs on a removed coin or firework.
	/// </summary>
	private void RefreshWindow()
	{
		StopAllTweens();
		if (_currentPlayAnimationsCoroutine != null)
		{
			StopCoroutine(_currentPlayAnimationsCoroutine);
		}
		if (_currentFireworkCoroutine != null)
		{
			StopCoroutine(_currentFireworkCoroutine);
		}
		foreach (Coroutine coroutine in _coroutines)
		{
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
			}
		}
		_coroutines.Clear();
		// Fireworks are parented to fireworkPivot when launched, so destroying its children
		// removes every one of them.
		foreach (Transform item in fireworkPivot)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		DeleteAllCoins();
		foreach (GameObject gameObject in shineEffects)
		{
			gameObject.SetActive(false);
		}
		if (lastUICurrencyItem != null)
		{
			lastUICurrencyItem.ToggleActionAnimationPlay(play: false);
			lastUICurrencyItem = null;
		}
		// Bonus counters return to "0" with their action animation off. Only templateReward gets
		// its sort order reset here.
		foreach (UICurrencyItem uICurrencyItem in bonusItems)
		{
			uICurrencyItem.SetText("0");
			uICurrencyItem.ToggleActionAnimationPlay(play: false);
		}
		templateReward.SetText("0");
		// templateReward is made invisible again until the next fade-in.
		templateReward.text.color = AppearCoinColor;
		templateReward.currencyImage.color = AppearCoinColor;
		templateReward.SetCurrencyImageCanvasOrder(DefaultSortOrder);
		boomParticle.gameObject.SetActive(false);
		coinShine.SetActive(false);
	}

	/// <summary>
	/// Waits for the window and the HUD panel to settle, then counts bonus items 0, 2 and 1 in that
	/// order, each skipped when its count is below 1. After a pause it shows the shine, fades in
	/// templateReward and flies the coins.
	/// </summary>
	private IEnumerator PlayAnimationCoins()
	{
		templateReward.text.color = AppearCoinColor;
		yield return new WaitUntil(() => CurrentState == WindowState.NONE && !MonoSingleton<HUDController>.Instance.UserPanelTrans.IsAnimationPlaying());
		yield return StartCoroutine(PlayRewardAnimation(bonusItems[0], currentLevelFinishData.bonus1count));
		yield return StartCoroutine(PlayRewardAnimation(bonusItems[2], currentLevelFinishData.bonus3count));
		yield return StartCoroutine(PlayRewardAnimation(bonusItems[1], currentLevelFinishData.bonus2count));
		yield return new WaitForSeconds(delayBetweenCounts);
		foreach (GameObject gameObject in shineEffects)
		{
			gameObject.SetActive(true);
		}
		lastUICurrencyItem = MonoSingleton<HUDController>.Instance.currencyController.GetCurrencyItem(MainRewardType);
		boomParticle.gameObject.SetActive(true);
		lastUICurrencyItem.ToggleActionAnimationPlay(play: true);
		_startedTweens.Add(templateReward.text.DOFade(1f, fadeDuration));
		Tween imageFade = templateReward.currencyImage.DOFade(1f, fadeDuration);
		_startedTweens.Add(imageFade);
		yield return imageFade.WaitForCompletion();
		int curCount = currentLevelFinishData.GetAmount();
		int prevValue = MonoSingleton<GameController>.Instance.GetCoins();
		// Example: a reward of 250 with maxCointsCount 20 spawns 20 coins; a reward of 5 spawns 5.
		int spawnedCoinsCount = Mathf.Clamp(curCount, 0, maxCointsCount);
		Vector3[] path = new Vector3[2]
		{
			coinsSource.position,
			lastUICurrencyItem.GetIconTransform().position
		};
		float tempDistance = Vector3.Distance(path[0], path[1]);
		Vector2 currencyCoinsItemSize = ((RectTransform)lastUICurrencyItem.GetIconTransform()).sizeDelta;
		Sequence coinsSequence = DOTween.Sequence();
		_startedTweens.Add(coinsSequence);
		// The flight time is the same for every coin: source-to-icon distance / speedCoinFall,
		// e.g. 600 units at 300 per second take 2 seconds.
		float flyDuration = tempDistance / speedCoinFall;
		// The time at which the last coin starts; with 20 coins and a delay of 0.1 this is 1.9
		// seconds.
		float setMainTextDuration = delayBetweenCoins * (float)(spawnedCoinsCount - 1);
		for (int i = 0; i < spawnedCoinsCount; i++)
		{
			RectTransform coinTr = UnityEngine.Object.Instantiate(coinPrefab, coinsSource, false).transform as RectTransform;
			Tweener tweenerPath = coinTr.DOPath(path, flyDuration).SetEase(coinFallAnimation);
			Tweener tweenerScale = coinTr.DOSizeDelta(currencyCoinsItemSize, flyDuration, snapping: false).SetEase(coinFallAnimation);
			Sequence flySeq = DOTween.Sequence();
			// Drawn behind the other children of coinsSource and hidden until its delayed sequence
			// starts.
			coinTr.SetAsFirstSibling();
			coinTr.gameObject.SetActive(false);
			_coins.Add(coinTr.gameObject);
			flySeq.SetDelay(i * delayBetweenCoins);
			flySeq.OnStart(delegate
			{
				coinTr.gameObject.SetActive(true);
			});
			flySeq.Append(tweenerPath);
			flySeq.Join(tweenerScale);
			// On landing the coin plays the sound and destroys itself.
			flySeq.AppendCallback(delegate
			{
				AudioAssistant.Shot("CoinsAdd");
				UnityEngine.Object.Destroy(coinTr.gameObject);
			});
			// The first sequence is appended and the rest are joined, so all coins run in parallel
			// and are staggered only by their own delays.
			if (i == 0)
			{
				coinsSequence.Append(flySeq);
			}
			else
			{
				coinsSequence.Join(flySeq);
			}
		}
		// templateReward counts down from the reward to 0 while the HUD counter counts up from
		// prevValue to prevValue + reward. The HUD counter starts after flyDuration, so it begins
		// when the first coin lands.
		_startedTweens.Add(DOTween.To(() => curCount, delegate(int x)
		{
			templateReward.SetText(x.ToString());
		}, 0, setMainTextDuration).SetEase(Ease.Linear));
		_startedTweens.Add(DOTween.To(() => prevValue, delegate(int x)
		{
			lastUICurrencyItem.SetText(x.ToString());
		}, prevValue + curCount, setMainTextDuration).SetEase(Ease.Linear).SetDelay(flyDuration));
		// Resumes once every coin has landed.
		yield return coinsSequence.WaitForCompletion();
		coinShine.SetActive(true);
		lastUICurrencyItem.ToggleActionAnimationPlay(play: false);
	}

	/// <summary>
	/// Launches fireworkCount fireworks without waiting for them to finish, with a random pause
	/// between launches.
	/// </summary>
	private IEnumerator PlayFireworkAnimation()
	{
		yield return new WaitUntil(() => CurrentState == WindowState.NONE && !MonoSingleton<HUDController>.Instance.UserPanelTrans.IsAnimationPlaying());
		Vector3 endPosition = Vector3.zero;
		float fireworkDelay = 0f;
		float speed = 0f;
		float distance = 0f;
		bool isLeft = false;
		for (int i = 0; i < fireworkCount; i++)
		{
			// Picks a random firework type; the upper bound of Random.Range for ints is exclusive,
			// so every index is valid.
			string fireworkName = Constants.FIREWORKS[UnityEngine.Random.Range(0, Constants.FIREWORKS.Length)];
			FireworkAgent firework = ContentAssistant.main.GetItem<FireworkAgent>(fireworkName);
			firework.transform.SetParent(fireworkPivot);
			firework.transform.localPosition = Vector3.zero;
			firework.transform.localRotation = Quaternion.identity;
			firework.transform.localScale = Vector3.one;
			speed = UnityEngine.Random.Range(fireworkMinMaxSpeed.x, fireworkMinMaxSpeed.y);
			fireworkDelay = UnityEngine.Random.Range(fireworkMinMaxDelay.x, fireworkMinMaxDelay.y);
			Vector3 position = fireworkPivot.position;
			// The end point lies a random width to the left or right of the pivot and a random
			// height above it, with the same z.
			endPosition.x = position.x + ((UnityEngine.Random.Range(0, 2) == 0) ? UnityEngine.Random.Range(fireworkMinMaxWidth.x, fireworkMinMaxWidth.y) : (-UnityEngine.Random.Range(fireworkMinMaxWidth.x, fireworkMinMaxWidth.y)));
			position = fireworkPivot.position;
			endPosition.y = position.y + UnityEngine.Random.Range(fireworkMinMaxHeight.x, fireworkMinMaxHeight.y);
			position = fireworkPivot.position;
			endPosition.z = position.z;
			// The flight time is distance / speed, e.g. 300 units at 150 per second take 2
			// seconds. isLeft is true when endPosition.x is greater than the pivot's x.
			distance = Vector3.Distance(fireworkPivot.position, endPosition);
			isLeft = endPosition.x > fireworkPivot.position.x;
			StartCoroutine(PlayFireworkAnimation(firework, fireworkPivot.position, endPosition, distance / speed, PathType.CatmullRom, PathMode.Full3D, fireworkAngle, isLeft));
			yield return new WaitForSeconds(fireworkDelay);
		}
	}

	/// <summary>
	/// A value below 1 skips the item entirely, so it keeps the "0" set by RefreshWindow. Particles
	/// are switched on only for the item being counted.
	/// </summary>
	private IEnumerator PlayRewardAnimation(UICurrencyItem bonusItem, int value)
	{
		if (value < 1)
		{
			yield break;
		}
		foreach (UICurrencyItem obj in bonusItems)
		{
			obj.SetActiveParticls(obj == bonusItem);
		}
		// The raised sort order is not lowered here, so the item stays drawn over its neighbours
		// after counting.
		bonusItem.SetCurrencyImageCanvasOrder(OverSortOrder);
		bonusItem.ToggleActionAnimationPlay(play: true);
		// Counts linearly from 0 to value and waits for completion, so the bonus items count one
		// after another.
		yield return DOTween.To(() => 0, delegate(int x)
		{
			bonusItem.SetText(x.ToString());
		}, value, isTimeSetText ? durationSetText : ((float)value / countingSpeed)).SetEase(Ease.Linear).WaitForCompletion();
		bonusItem.ToggleActionAnimationPlay(play: false);
	}

	private void PlayEmmaAnimation()
	{
		// The start clip plays once, and the loop clip queued with delay 0 begins when it ends.
		emmaAnimation.AnimationState.SetAnimation(0, startAnimationName, loop: false);
		emmaAnimation.AnimationState.AddAnimation(0, loopAnimationName, loop: true, 0f);
	}
}
