/*
 * Offers one randomly chosen booster as help after a lost level. Init must run first: it picks a
 * booster that is not locked and prices it in the sibling UIBuyBoosterWindow. BuyBooster then
 * spends coins, selects the booster and restarts the level through the retry window, or sends the
 * player to the bank.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Analytics.Addition;
using Match3Engine;
using UnityEngine;
using UnityEngine.Events;

public class UINoobHelpWindow : MonoBehaviour
{
    public BoosterType boosterType;

    UIBuyBoosterWindow boosterWindow;
    public UITryLevelAgainWindow tryAgainWindow;
    public BoostersSettings boosterSettings;
    public UnityAction<bool> boosterBoughtCallback;


    /// <summary>
    /// The pool Init draws from. Its entries are equally likely on each draw.
    /// </summary>
    static BoosterType[] randomBoosterTypes = new BoosterType[]
    {
        BoosterType.Bomb2AndBomb3,
        BoosterType.Bomb4,
        BoosterType.Bomb5X2,
        BoosterType.DynamiteAndLightning
    };

    public void Init()
    {
        boosterSettings = MonoSingleton<GameController>.Instance.BoostersSettings;
        tryAgainWindow = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
        // Without the retry window, no booster is picked and boosterType keeps its previous value.
        if (tryAgainWindow == null) return;

        if (boosterWindow == null)
        {
            boosterWindow = GetComponent<UIBuyBoosterWindow>();
        }
        
        {
            int attepts = 0;
            int i = UnityEngine.Random.Range(0, randomBoosterTypes.Length);
            boosterType = randomBoosterTypes[i];

            // At most 10 extra draws are made while the drawn booster is locked, so up to 11 draws
            // in total. All 11 may still land on locked boosters.
            for (; MonoSingleton<GameController>.Instance.IsBoosterLocked(boosterType) && attepts < 10; attepts++)
            {
                i = UnityEngine.Random.Range(0, randomBoosterTypes.Length);
                boosterType = randomBoosterTypes[i];
            }
        }

        // If the final draw is still locked, the window is closed instead of being filled with
        // data.
        if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(boosterType))
        {
            // The price shown is the matching booster item's Price(0).
            boosterWindow.SetData(boosterType, boosterSettings.boosterItems.Find(x => x.type == boosterType).Price(0));
        }
        else
        {
            boosterWindow.CloseWindow();
        }
    }

    public void BuyBooster()
    {
        if (!MonoSingleton<GameController>.HasInstance) return;

        if (MonoSingleton<GameController>.Instance.IsBoosterLocked(boosterType)) return;

        var boughtForCoins = MonoSingleton<GameController>.Instance.TryBuy3Boosters(boosterType, false, 1);
        // The callback gets the purchase result before either branch runs, both on success and on
        // failure.
        EventHelper.SafeCall(boosterBoughtCallback, boughtForCoins);

        if (boughtForCoins)
        {
            MonoSingleton<GameController>.Instance.SelectBooster(boosterType);
            boosterWindow.CloseWindow();

            LevelAttempsAnalyticsObject.Instance.OnNoobHelpBought();
            // On success the level restarts through the retry window's own retry action.
            tryAgainWindow.ButtonRetryAction();

            Assets.Scripts.Analytics.CommonEventsSender.CoinsSpent(Gifts.GiftAnaliticsUtils.GetBoosterNameById(boosterType),
                "match3",
                "noob_help",
                MonoSingleton<GameController>.Instance.BoostersSettings.GetBoosterPrice(boosterType));
        }
        else
        {
            // On failure the retry window opens the bank popup for this booster.
            tryAgainWindow.ShowBankPopup(boosterType, true);
        }   
    }
}
