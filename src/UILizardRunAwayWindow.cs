/*
 * Offers the player, for coins, a ReturnLizards bundle that lets the current match-3 level go on,
 * and shows the unfinished collection tasks beside the offer. SetData must run before the buttons
 * are used. It rebuilds the task rows and picks the coin deal from the game settings, indexed by
 * loseStreak. A purchase applies the bundle to the session logic and advances loseStreak, so the
 * next offer uses the next deal. Declining ends the session, takes a heart, and either opens the
 * retry window or leaves the level.
 */
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using Assets.Scripts.Analytics.Addition;
using Assets.Scripts.Quests;
using Match3Engine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UILizardRunAwayWindow : UIBaseWindow
{
    public Transform TaskItemsContainer;
    public Transform BoostersContainer;
    public TMP_Text CoinsCount;

    public Slider progressBarSlider;
    public TMP_Text countBar;
    public TMP_Text parachuteDown;

    public GameObject TaskItemTemplate;

    /// <summary>
    /// Index of the current deal in lostLizardDealPrices. It grows by one after each purchase, so
    /// the first offer uses deal 0 and the next uses deal 1. Being serialized, its starting value
    /// can come from the Inspector.
    /// </summary>
    [SerializeField] private int loseStreak = 0;

    [Header("Emma Animation")]
    [SerializeField] private SkeletonGraphic emmaAnimation;
    [SerializeField, SpineAnimation(dataField = "emmaAnimation")] private string startAnimationName;
    [SerializeField, SpineAnimation(dataField = "emmaAnimation")] private string loopAnimationName;

    private GameSettings.DealForFail currentLostLizardDealPrice;
    /// <summary>
    /// Loaded from the game settings on the first SetData call only, then reused.
    /// </summary>
    private GameSettings.DealForFail[] lostLizardDealPrices = null;

    public override void OpenWindow()
    {
        HUDController.HideHUD();
        HUDController.ShowInventory();
        HUDController.DisableButtons();
        FieldCamera.Instance.HideField();
        base.OpenWindow();

        PlayEmmaAnimation();

        // Puts the localized label between two dash runs, giving "- - - - <text> - - - -".
        parachuteDown.text = string.Format("{0} {1} {0}", "- - - -", Language.Get("LizardsRanAway.Continue", "Match3"));
        AudioAssistant.Shot("MoveendJingle");
    }

    public override void CloseWindow()
    {
        // Clears the task rows and resets the price label, so a later opening starts from an empty
        // list.
        foreach (Transform child in TaskItemsContainer)
        {
            Destroy(child.gameObject);
        }

        CoinsCount.text = "0";

        base.CloseWindow();
    }

    public UILizardRunAwayWindow SetData(List<CollectingTask> progress)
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

        if (lostLizardDealPrices == null)
        {
            lostLizardDealPrices = ResourceManager.GetGameSettings().lostLizardDeals;
        }

        // Once loseStreak reaches the array length, the deal picked on an earlier call stays, so
        // the last reached deal repeats.
        if (loseStreak < lostLizardDealPrices.Length)
        {
            currentLostLizardDealPrice = lostLizardDealPrices[loseStreak];
        }

        CoinsCount.text = currentLostLizardDealPrice.price.ToString();

        return this;
    }

    public void ButtonPlayAction()
    {
        
        if (!MonoSingleton<GameController>.HasInstance) return;

        // TrySpendCoins decides the branch. On false nothing is granted and the bank popup opens
        // instead.
        bool coinsSpent = MonoSingleton<GameController>.Instance.TrySpendCoins(currentLostLizardDealPrice.price);

        if (coinsSpent)
        {
            var logic = SessionAssistant.logic;
            var bundle = new ReturnLizards();
            bundle.Count = 5;
            logic.ApplyGoods(bundle);
            // Advanced before closing so that the next SetData call selects the next deal.
            loseStreak++;
            CloseWindow();

            LevelAttempsAnalyticsObject.Instance.OnBalloonBought(currentLostLizardDealPrice.price);
            CommonEventsSender.CoinsSpent("Balloon", "match3", "balloon_run_away", currentLostLizardDealPrice.price);
        }
        else
        {
            var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            bankPopup.OpenPopup("match3", "balloon_run_away", "Balloon", (x) =>
            {

            });
        }

        
    }

    public void ButtonCloseAction()
    {
        // Order matters: the failure is tracked and the session ended before a heart is taken, and
        // the remaining hearts are read only after that.
        SessionAssistant.logic.TrackLevelFailed(false);
        SessionAssistant.main.EndSession();
        MonoSingleton<GameController>.Instance.TrySubstractHeart();
        CloseWindow();

        // With one heart before the subtraction, zero remain here and the level is quit instead of
        // offering a retry.
        if (MonoSingleton<GameController>.Instance.GetHearts() >= 1)
        {
            UITryLevelAgainWindow tryLevelAgainWindow = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            tryLevelAgainWindow.SetData();
            tryLevelAgainWindow.OpenWindow();
        }
        else
        {
            MonoSingleton<GameController>.Instance.QuitMatch3Level();
        }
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
