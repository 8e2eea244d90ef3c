/*
 * Window offered when match-3 time runs out. SetData rebuilds the collection task rows and picks a
 * fail deal by fail count. It shows that deal's bonus time, one icon per booster with a non-zero
 * amount, and the coin price. Play spends the price and applies the deal's time and boosters to
 * the running session, or opens the bank when the spend fails. Close ends the session as failed,
 * takes a heart, then opens the retry window or leaves the level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.Scripts.Analytics.Addition;

public class UITimeUpWindow : UIBaseWindow {

    public Transform TaskItemsContainer;
    public Transform BoostersContainer;

    public TMP_Text CoinsCount;
    public TMP_Text MovesInBonusCount;
    public GameObject Plus;

    public GameObject TaskItemTemplate, BoosterPrefab, TimeupPrefab;
    public int evenItemRotation;

    public Sprite BombIcon;
    public Sprite DynamiteIcon;
    public Sprite WarheadsIcon;
    public Sprite LightningIcon;
    public Sprite HammerIcon;

    private GameSettings.DealForFail _actualDeal;
    private Dictionary<BoosterType, int> _boostersData;

    public override void OpenWindow() {
        base.OpenWindow();
    }

    public override void CloseWindow() {
        foreach(Transform t in TaskItemsContainer) {
            Destroy(t.gameObject);
        }
        // SetData writes the coin label only for a positive price, so it is reset here to keep a
        // later deal from showing an old amount.
        CoinsCount.text = "0";
        base.CloseWindow();
    }

    /// <summary>
    /// Returns the window itself so calls can be chained.
    /// </summary>
    public UITimeUpWindow SetData(List<CollectingTask> progress, int failNumber) {
        foreach(Transform t in TaskItemsContainer) {
            Destroy(t.gameObject);
        }

        foreach(CollectingTask task in progress) {
            // Tasks with a negative target ID get no row.
            if(task.TargetId >= 0) {
                GameObject go = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
                go.GetComponent<UICollectTaskInfo>().SetIcon(task.TargetId);
                go.GetComponent<UICollectTaskInfo>().SetData(task.Collected, task.Need);
            }
        }

        GameSettings settings = ResourceManager.GetGameSettings();

        if(settings.failDeals != null) {
            // Failures past the last deal reuse the last entry. With 3 deals, failNumber 5 picks
            // index 2.
            failNumber = Mathf.Clamp(failNumber, 0, settings.failDeals.Length - 1);

            _actualDeal = settings.failDeals[failNumber];
            // The booster dictionary is rebuilt from the chosen deal on every call.
            _boostersData = new Dictionary<BoosterType, int>();
            _boostersData.Add(BoosterType.Bomb, _actualDeal.BombsCount);
            _boostersData.Add(BoosterType.Dynamite, _actualDeal.DynamiteCount);
            _boostersData.Add(BoosterType.Hammer, _actualDeal.HammerCount);
            _boostersData.Add(BoosterType.Warhead, _actualDeal.WarheadsCount);
            _boostersData.Add(BoosterType.Lightning, _actualDeal.LightningCount);

            foreach(Transform t in BoostersContainer) {
                Destroy(t.gameObject);
            }

            // The plus sign stays hidden unless at least one booster is shown below.
            Plus.SetActive(false);

            if(_actualDeal.time > 0){
                // Bonus time gets a leading "+" only when it is positive; otherwise the label is
                // cleared.
                MovesInBonusCount.text = "+" + string.Format(Language.Get("TimeUpWindow.Time", "Match3"), _actualDeal.time);
            } else {
                MovesInBonusCount.text = string.Empty;
            }

            foreach(var b in _boostersData.Where(b => b.Value > 0)) {
                GameObject go = Instantiate(BoosterPrefab, BoostersContainer, false);
                UIBoosterInFail booster = go.GetComponent<UIBoosterInFail>();

                // A single booster shows no number, while 2 or more show the count.
                booster.Label.text = b.Value <= 1 ? string.Empty : b.Value.ToString();
                if(!Plus.activeSelf){
                    Plus.SetActive(true);
                }

                switch(b.Key) {
                    case BoosterType.Bomb:
                    booster.Image.sprite = BombIcon;
                    break;
                    case BoosterType.Lightning:
                    booster.Image.sprite = LightningIcon;
                    break;
                    case BoosterType.Warhead:
                    booster.Image.sprite = WarheadsIcon;
                    break;
                    case BoosterType.Dynamite:
                    booster.Image.sprite = DynamiteIcon;
                    break;
                    case BoosterType.Hammer:
                    booster.Image.sprite = HammerIcon;
                    break;
                }
            }

            if(_actualDeal.price > 0) {
                CoinsCount.text = _actualDeal.price.ToString();
            }
        }
       
        

        return this;
    }

    public void ButtonPlayAction() {
        if(GameController.HasInstance) {
            // The deal is applied and the window closed only if the coin spend succeeds; otherwise
            // the bank popup opens and this window stays open.
            if(GameController.Instance.TrySpendCoins(_actualDeal.price)) {

                var bundle = new Match3Engine.ExtraBundle();
                bundle.TimeAdd = _actualDeal.time;
                bundle.BombsCount = _actualDeal.BombsCount;
                bundle.LightningCount = _actualDeal.LightningCount;
                bundle.DynamiteCount = _actualDeal.DynamiteCount;
                bundle.WarheadsCount = _actualDeal.WarheadsCount;
                bundle.HammerCount = _actualDeal.HammerCount;

                Match3Engine.SessionAssistant.logic.ApplyGoods(bundle);
                CloseWindow();
                LevelAttempsAnalyticsObject.Instance.OnTurnsRefill(_actualDeal);
            } else {
                UIBankPopup bank = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                bank.OpenPopup((x) => {
                 
                });
            }
        }
    }

    public void ButtonCloseAction() {
        // The failure is tracked with false here, whereas the quit window passes true. The heart
        // count is read after TrySubstractHeart to choose between the retry window and leaving the
        // level.
        Match3Engine.SessionAssistant.logic.TrackLevelFailed(false);

        Match3Engine.SessionAssistant.main.EndSession();
        GameController.Instance.TrySubstractHeart();
        CloseWindow();

        if (GameController.Instance.GetHearts() >= 1) {
            UITryLevelAgainWindow tryAgainWindow = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            tryAgainWindow.SetData();
            tryAgainWindow.OpenWindow();
        }
        else
            GameController.Instance.QuitMatch3Level();
    }
}
