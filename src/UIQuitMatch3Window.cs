/*
 * Confirmation window shown when the player tries to leave a match-3 level. Opening plays the
 * character animations, fills the progress bar for the current quest group, shows the inventory
 * and hides the HUD. SetData adds one item per collection task, and CloseWindow destroys them
 * again. Play resumes the session; quitting ends it as failed, takes a heart, then opens the retry
 * window or leaves the level.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Quests;
using Match3Engine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIQuitMatch3Window : UIBaseWindow {

    public GameObject TaskItemTemplate;
    public Transform TaskItemsContainer;
    public Slider progressBarSlider;
    public TMP_Text countBar;
    public TMP_Text quitLabel;

    [Header("Emma Animation")]
    [SerializeField]
    private SkeletonGraphic emmaAnimation;
    [SerializeField]
    [SpineAnimation(dataField = "emmaAnimation")]
    private string startAnimationName;
    [SerializeField]
    [SpineAnimation(dataField = "emmaAnimation")]
    private string loopAnimationName;

    public override void OpenWindow() {
        base.OpenWindow();
        PlayEmmaAnimation();
        InitProgressBar();
        HUDController.ShowInventory();
        HUDController.HideHUD();
        // The repeated {0} puts the same dash run on both sides of the localized line.
        quitLabel.text = string.Format("{0} {1} {0}", "- - - -", Language.Get("LevelQuitWindow.IfQuit", "Common"));
    }

    public override void CloseWindow() {
        // Task items are destroyed on close so the next SetData call doesn't stack rows on top of
        // old ones.
        foreach (Transform t in TaskItemsContainer) {
            Destroy(t.gameObject);
        }
        
        base.CloseWindow();
    }

    public void ButtonPlayAction() {
        if (GameController.HasInstance) {
            SessionAssistant.main.ContinueSession();
            CloseWindow();
        }
    }

    public void SetData(List<CollectingTask> collectingData) {
        foreach (CollectingTask task in collectingData) {
            GameObject go = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
            go.GetComponent<UICollectTaskInfo>().SetIcon(task.TargetId);
            go.GetComponent<UICollectTaskInfo>().SetData(task.Collected, task.Need);
        }
    }

    public void ButtonCloseAction() {
        if(IsWindowVisible()) {
            CloseWindow();
            SessionAssistant.logic.TrackLevelFailed(true);
            SessionAssistant.main.EndSession();
            GameController.Instance.TrySubstractHeart();

            // The heart count is read after TrySubstractHeart, so it already reflects this loss;
            // with at least one heart left the retry window opens.
            if (GameController.Instance.GetHearts() >= 1) {
                UITryLevelAgainWindow tryAgainWindow = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
                tryAgainWindow.SetData();
                tryAgainWindow.OpenWindow();
            }
            else {
                // The offer hook is subscribed before QuitMatch3Level is called.
                CheckForNoLivesSpecialOffer();
                GameController.Instance.QuitMatch3Level();
            }
        }
    }
    public override void TryCloseWindowByEscapeButton() {
        // Escape acts like the close button, but only once the window is fully open.
        if(IsWindowCompletelyOpen()) {
            ButtonCloseAction();
        }
    }

    private void CheckForNoLivesSpecialOffer() {
        // The offer applies only when the player has zero hearts and no boosters at all.
        if(GameController.Instance.GetHearts() > 0) return;
        if(GameController.Instance.IsAnyBoosterExists()) return;

        // The offer is deferred until the garden has loaded.
        GameController.Instance.OnGardenLoaded += ShowNoLivesSpecialOffer;
    }

    private void ShowNoLivesSpecialOffer() {
        GameController.Instance.SpecialOffers.ShowRandomSpecialOffer(SpecialOfferLocation.NoLives);
    }

    private void InitProgressBar() {
        string questName = LevelLoadController.QuestId;
        Match3Type m3type = LevelLoadController.Match3Type;
        int level = LevelLoadController.LevelNumber;
        Slider slider = progressBarSlider.GetComponent<Slider>();
        QuestGroup group = QuestSystem.Instance.GetQuestGroupByQuestName(questName);
   
        // Completed levels are the current level minus one. For example, current level 4 in a
        // group of 10 gives a slider value of 3 and the label "3/10".
        int actualValue = group.GetCurrentLevel(questName, level)-1;
        slider.minValue = 0;
        slider.maxValue = group.GetTotalMatch3Levels();
        slider.value = actualValue;
        countBar.text = string.Format("{0}/{1}", actualValue, group.GetTotalMatch3Levels());
    }

    private void PlayEmmaAnimation() {
        // The intro plays once on track 0, and the loop is queued to follow it with no delay.
        emmaAnimation.AnimationState.SetAnimation(0, startAnimationName, false);
        emmaAnimation.AnimationState.AddAnimation(0, loopAnimationName, true, 0f);
    }
}
