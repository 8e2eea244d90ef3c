/*
 * Window shown when a match-3 level runs out of moves. It lists unfinished tasks and offers a deal
 * from the game settings. The deal is extra moves plus boosters, bought with coins or granted by
 * the advertisement button. SetData must run before the buttons, since it picks the deal by fail
 * count and builds the booster icons. Declining ends the session and takes a heart. With hearts
 * left it opens the retry window, and on every fourth losing streak it also opens the noob-help
 * offer; with no hearts it leaves the level.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Analytics.Addition;
using Assets.Scripts.Quests;
using Match3Engine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UIOutOfMovesWindow : UIBaseWindow
{
    public Transform TaskItemsContainer;
    public Transform BoostersContainer;
    public RectTransform BoostersPanel;
    public TMP_Text CoinsCount;

    public TMP_Text MovesInBonusCount;
    public Slider progressBarSlider;
    public TMP_Text countBar;
    public TMP_Text addMoves;

    public GameObject TaskItemTemplate;
    public GameObject BoosterPrefab;
    public GameObject MovesPrefab;
    public Transform movesElement;

    public int evenItemRotation;

    public Sprite BombIcon;
    public Sprite DynamiteIcon;
    public Sprite WarheadsIcon;
    public Sprite LightningIcon;
    public Sprite HammerIcon;

    [Header("Emma Animation")]
    [SerializeField] private SkeletonGraphic emmaAnimation;
    [SerializeField, SpineAnimation(dataField = "emmaAnimation")] private string startAnimationName;
    [SerializeField, SpineAnimation(dataField = "emmaAnimation")] private string loopAnimationName;

    /// <summary>
    /// The deal picked by SetData and read by every button. Before SetData runs, it holds nothing
    /// from the settings.
    /// </summary>
    GameSettings.DealForFail _actualDeal;

    /// <summary>
    /// Booster counts of the current deal, keyed by type. Only entries above zero get an icon.
    /// </summary>
    Dictionary<BoosterType, int> _boostersData;

    public override void OpenWindow()
    {
        base.OpenWindow();
        PlayEmmaAnimation();

        HUDController.HideHUD();
        HUDController.ShowInventory();

        // The progress bar is refreshed on each opening from the current quest and level.
        InitProgressBar();

        // Puts the localized label between two dash runs, giving "- - - - <text> - - - -".
        addMoves.text = string.Format("{0} {1} {0}", "- - - -", Language.Get("OutOfMovesWindow.AddMoves", "Match3"));
        AudioAssistant.Shot("MoveendJingle");
    }

    public UIOutOfMovesWindow SetData(List<CollectingTask> progress, int failNumber)
    {
        foreach (Transform elem in TaskItemsContainer)
            Destroy(elem.gameObject);

        foreach (var item in progress)
        {
            // Tasks with a negative TargetId get no row.
            if (item.TargetId >= 0)
            {
                GameObject newTask = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
                newTask.GetComponent<UICollectTaskInfo>().SetIcon(item.TargetId);
                newTask.GetComponent<UICollectTaskInfo>().SetData(item.Collected, item.Need);
            }
        }

        {
            GameSettings gameSettings = ResourceManager.GetGameSettings();
            // With no failDeals in the settings, the previous deal and icons stay and the window
            // is still returned.
            if (gameSettings.failDeals != null)
            {
                // Out-of-range fail counts map to the nearest deal. With 3 deals, 7 becomes index
                // 2 and -1 becomes 0.
                failNumber = Mathf.Clamp(failNumber, 0, gameSettings.failDeals.Length - 1);
                _actualDeal = gameSettings.failDeals[failNumber];
                _boostersData = new Dictionary<BoosterType, int>();
                _boostersData.Add(BoosterType.Bomb, _actualDeal.BombsCount);
                _boostersData.Add(BoosterType.Dynamite, _actualDeal.DynamiteCount);
                _boostersData.Add(BoosterType.Hammer, _actualDeal.HammerCount);
                _boostersData.Add(BoosterType.Warhead, _actualDeal.WarheadsCount);
                _boostersData.Add(BoosterType.Lightning, _actualDeal.LightningCount);

                // movesElement lives in the same container and is kept; only the booster icons
                // from an earlier call are removed.
                foreach (Transform elem in BoostersContainer)
                    if (movesElement != elem)
                    {
                        Destroy(elem.gameObject);
                    }

                // With no bonus moves, the label keeps its earlier text.
                if (_actualDeal.moves > 0)
                    MovesInBonusCount.text = "+" + _actualDeal.moves;

                int additionalCount = (from b in _boostersData where b.Value > 0 select b).Count();

                foreach (var item in (from b in _boostersData where b.Value > 0 select b))
                {
                    GameObject newBoosterObj = Instantiate(BoosterPrefab, BoostersContainer, false);
                    UIBoosterInFail booster = newBoosterObj.GetComponent<UIBoosterInFail>();
                    // Counts reaching here are at least 1, so a single booster shows no number and
                    // 3 shows "3".
                    booster.Label.text = item.Value <= 1 ? string.Empty : item.Value.ToString();
                    ((RectTransform)booster.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ((RectTransform)booster.Image.transform).rect.width);
                    ((RectTransform)booster.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ((RectTransform)booster.Image.transform).rect.height);

                    switch (item.Key)
                    {
                        case BoosterType.Bomb: booster.Image.sprite = BombIcon; break;
                        case BoosterType.Lightning: booster.Image.sprite = LightningIcon; break;
                        case BoosterType.Warhead: booster.Image.sprite = WarheadsIcon; break;
                        case BoosterType.Dynamite: booster.Image.sprite = DynamiteIcon; break;
                        case BoosterType.Hammer: booster.Image.sprite = HammerIcon; break;
                    }
                }

                // A zero price leaves the price label unchanged.
                if (_actualDeal.price > 0)
                    CoinsCount.text = _actualDeal.price.ToString();
            }

            return this;
        }
    }

    public void ButtonAdvertisementAction()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            // Grants the same bundle as ButtonPlayAction but spends no coins.
            var bundle = new ExtraBundle
            {
                MovesCount = _actualDeal.moves,
                BombsCount = _actualDeal.BombsCount,
                LightningCount = _actualDeal.LightningCount,
                DynamiteCount = _actualDeal.DynamiteCount,
                WarheadsCount = _actualDeal.WarheadsCount,
                HammerCount = _actualDeal.HammerCount
            };
            SessionAssistant.logic.ApplyGoods(bundle);
            CloseWindow();
        }
    }

    public void ButtonPlayAction()
    {
        // Clicks while the window is hidden, for example behind the bank popup, are ignored.
        if (!IsWindowVisible()) return;

        if (MonoSingleton<GameController>.HasInstance)
        {
            // TrySpendCoins both checks and deducts. Only on true is the bundle applied.
            if (MonoSingleton<GameController>.Instance.TrySpendCoins(_actualDeal.price))
            {
                var bundle = new ExtraBundle
                {
                    MovesCount = _actualDeal.moves,
                    BombsCount = _actualDeal.BombsCount,
                    LightningCount = _actualDeal.LightningCount,
                    DynamiteCount = _actualDeal.DynamiteCount,
                    WarheadsCount = _actualDeal.WarheadsCount,
                    HammerCount = _actualDeal.HammerCount
                };
                SessionAssistant.logic.ApplyGoods(bundle);
                CloseWindow();

                // Analytics are sent after closing and use the price of the deal just bought.
                CommonEventsSender.CoinsSpent("Moves", "match3", "out_of_moves", _actualDeal.price);
                LevelAttempsAnalyticsObject.Instance.OnTurnsRefill(_actualDeal);

            }
            else if (GameServer.Instance.IsOnline ())
            {
                var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                // This window's GameObject is deactivated while the bank popup is up. The popup's
                // callback reactivates it.
                bankPopup.OpenPopup ("match3", "out_of_moves", "Moves", delegate(PopupCallbackParameters x) {
                    this.gameObject.SetActive (true);
                });
                gameObject.SetActive (false);

            }
            else{
                var lostConnectionPopup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                // When offline, the lost-connection popup is shown instead, and its callback
                // reactivates this window in the same way.
                lostConnectionPopup.OpenPopupCheckConnection((x) =>
                {
                    this.gameObject.SetActive (true);
                });
                gameObject.SetActive (false);
            }
        }
    }

    public void ButtonCloseAction()
    {
        if (!IsWindowVisible()) return;
        // The failure is tracked and the session ended before a heart is taken, and the remaining
        // hearts are read only after that.
        SessionAssistant.logic.TrackLevelFailed(false);
        SessionAssistant.main.EndSession();
        MonoSingleton<GameController>.Instance.TrySubstractHeart();
        CloseWindow ();

        // With one heart before the subtraction, zero remain here and the level is quit.
        if (MonoSingleton<GameController>.Instance.GetHearts() >= 1)
        {
            UITryLevelAgainWindow tryLevelAgainWindow = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            tryLevelAgainWindow.SetData();
            tryLevelAgainWindow.OpenWindow();

            UIBuyBoosterWindow noobHelpWindow = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("NoobHelp");
            UINoobHelpWindow noobHelpWindowComponent = noobHelpWindow.GetComponent<UINoobHelpWindow>();
            // Init runs on every retry path, so a booster is picked and priced even when the offer
            // is not shown.
            noobHelpWindowComponent.Init();

            int losingStreak = MonoSingleton<GameController>.Instance.GetProgress().LosingStreak;

            // The offer appears when the losing streak is 4, 8, 12 and so on. A streak of 5 gives
            // a remainder of 1, so the window is closed.
            if (losingStreak != 0 && (losingStreak % 4) == 0)
            {
                // A locked booster means no offer this time. Init has already closed the window in
                // that case.
                if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(noobHelpWindowComponent.boosterType))
                {
                    noobHelpWindow.SetData(noobHelpWindowComponent.boosterType, MonoSingleton<GameController>.Instance.BoostersSettings.GetBoosterPrice(noobHelpWindowComponent.boosterType));
                    LevelAttempsAnalyticsObject.Instance.OnNoobHelpShowed(noobHelpWindowComponent.boosterType);
                    noobHelpWindow.OpenWindow();
                }
            }
            else
            {
                noobHelpWindow.CloseWindow();
            }
        }
        else
        {
            MonoSingleton<GameController>.Instance.QuitMatch3Level ();
        }
    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Escape does nothing until the window is completely open, so a press during the opening
        // animation cannot skip the offer.
        if (!IsWindowCompletelyOpen()) return;

        ButtonCloseAction();
    }

    IEnumerator RebuildCanvasCoroutine()
    {
        yield return null;
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)BoostersContainer);
        LayoutRebuilder.ForceRebuildLayoutImmediate(BoostersPanel);
    }

    private void InitProgressBar()
    {
        string questName = LevelLoadController.QuestId;
        Match3Type type = LevelLoadController.Match3Type;
        int levelNumber = LevelLoadController.LevelNumber;
        var progressBar = progressBarSlider.GetComponent<Slider>();
        QuestGroup group = QuestSystem.Instance.GetQuestGroupByQuestName(questName);
        // Shows GetCurrentLevel's result minus one, so a result of 4 with 10 levels in the group
        // reads "3/10".
        int currentLevel = group.GetCurrentLevel(questName, levelNumber) - 1;

        progressBar.minValue = 0;
        progressBar.maxValue = group.GetTotalMatch3Levels();
        progressBar.value = currentLevel;
        countBar.text = string.Format("{0}/{1}", currentLevel,
            group.GetTotalMatch3Levels());
    }

    private void PlayEmmaAnimation()
    {
        // Plays the start animation once on track 0 and queues the looping one behind it with no
        // delay, so the loop begins when the start animation ends.
        emmaAnimation.AnimationState.SetAnimation(0, startAnimationName, false);
        emmaAnimation.AnimationState.AddAnimation(0, loopAnimationName, true, 0f);
    }
}
