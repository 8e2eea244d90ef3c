// The garden's rewards and lives through the game as the host starts it (the start button, the server stand-in, the
// garden of host/GardenScenes): special offers (J23), lives (J24), asking for lives and the lives inbox (J25), the
// daily bonus (J26), the absence, day and chapter rewards (J27) and mails (J28), on the content the project ships.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Assets.Scripts.Core;
using DailyBonus;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static GameContent;

[Collection("Engine")]
public class GardenRewardsTests : IDisposable
{
    private const int START_COINS = 100;

    private const string LIVES_PACK = "MissingFor3DaysGifts";

    private readonly GameContent _content = GameContent.OfBuild();

    public GardenRewardsTests()
    {
        Restart();
    }

    // A new process on the same device.
    private void Restart()
    {
        _content.Restart();
    }

    public void Dispose()
    {
        _content.Dispose();
    }

    // J24: a lost heart comes back with time, a coin refill fills the hearts, and infinite lives spare them.
    [Fact]
    public void J24_HeartsRegenerateRefillForCoinsAndInfiniteLivesSpareThem()
    {
        GameController game = GameContent.EnterGarden();
        ProgressData progress = StorageController.Instance.Progress;
        int maxHearts = game.GameSettings.maxHearts;
        Assert.Equal(maxHearts, game.GetHearts());

        Assert.True(game.TrySubstractHeart());
        Assert.True(game.TrySubstractHeart());
        Start.Play(0.2f);
        Assert.True(progress.WaitingForNextHeart);
        int left = game.GetHeartRecoveryTimeLeft();
        Assert.InRange(left, game.GameSettings.heartRecoveryTime - 5, game.GameSettings.heartRecoveryTime);

        // Two recovery periods go by while the game is away: both hearts come back and the wait ends.
        progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() - game.GameSettings.heartRecoveryTime - 1;
        Start.Play(0.2f);
        Assert.Equal(maxHearts, game.GetHearts());
        Assert.False(progress.WaitingForNextHeart);

        // Short of hearts, the hearts button offers the refill; buying it spends the heart price.
        Assert.True(game.TrySubstractHeart());
        int coins = game.GetCoins();
        Start.Input("UIGameWindow.OnHeartsButtonClick");
        Assert.True(IsOpen("GetMoreLives"));
        Start.Input("UIMoreLivesPopUp.BuyMoreButtonAction");
        Assert.False(IsOpen("GetMoreLives"));
        Assert.Equal(maxHearts, game.GetHearts());
        Assert.Equal(coins - game.GameSettings.oneHeartPrice, game.GetCoins());

        // With full hearts the same button opens the lives popup instead.
        Start.Input("UIGameWindow.OnHeartsButtonClick");
        Assert.True(IsOpen("LivesPopup"));
        Assert.False(IsOpen("GetMoreLives"));

        // Infinite lives: no heart is taken while they last; they end when their time is over.
        game.UseInfinityLives(600);
        Assert.True(game.IsInfiniteLives);
        Assert.False(game.TrySubstractHeart());
        Assert.Equal(maxHearts, game.GetHearts());
        game.UseInfinityLives(600);
        Assert.InRange(game.GetInfinityLivesTimeLeft(), 1195, 1200);
        progress.InfinityLivesFinishTime = DateTimeUtils.GetCurrentTime() - 1;
        Start.Play(0.2f);
        Assert.False(game.IsInfiniteLives);
        Assert.Equal(0, game.GetInfinityLivesTimeLeft());
        Assert.True(game.TrySubstractHeart());
    }

    // Short of coins online, the refill sends the player to the bank; a recovery time saved too far ahead
    // (a clock set back) is brought within 12 hours.
    [Fact]
    public void HeartsRefillWithoutCoinsOpensTheBankAndAFarRecoveryTimeIsClamped()
    {
        GameController game = GameContent.EnterGarden();
        ProgressData progress = StorageController.Instance.Progress;
        Assert.True(game.TrySubstractCurrency(game.GetCoins(), SoftCurrencyType.Coins));
        Assert.True(game.TrySubstractHeart());

        Start.Input("UIGameWindow.OnHeartsButtonClick");
        Start.Input("UIMoreLivesPopUp.BuyMoreButtonAction");
        Assert.True(IsOpen("BankPopup"));
        Assert.False(IsOpen("GetMoreLives"));
        Assert.Equal(game.GameSettings.maxHearts - 1, game.GetHearts());

        Start.Play(0.2f);
        progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() + 100000;
        Start.Play(0.2f);
        Assert.InRange(game.GetHeartRecoveryTimeLeft(), 43195, 43200);
        Assert.Equal(game.GameSettings.maxHearts - 1, game.GetHearts());
    }

    // The refill popup hides its countdown while the hearts are full; opened again short of hearts, it shows the
    // countdown to the next heart again.
    [Fact]
    public void TheRefillCountdownShowsAgainAfterTheHeartsWereFull()
    {
        GameContent.EnterGarden();
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        GameController game = GameController.Instance;
        Assert.True(game.TrySubstractHeart());
        Start.Play(0.2f);
        Start.Input("UIGameWindow.OnHeartsButtonClick");
        UIMoreLivesPopUp popup = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
        GameObject timer = popup.transform.Find("_timerLayout").gameObject;
        GameObject buy = popup.transform.Find("_buyButton").gameObject;
        Assert.True(timer.activeSelf && buy.activeSelf);

        // The heart comes back while the popup is open.
        StorageController.Instance.Progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() - 1;
        Start.Play(0.2f);
        Assert.Equal(game.GameSettings.maxHearts, game.GetHearts());
        Assert.False(timer.activeSelf || buy.activeSelf);
        Start.Input("UIMoreLivesPopUp.CloseByButton");

        Assert.True(game.TrySubstractHeart());
        Start.Play(0.2f);
        Start.Input("UIGameWindow.OnHeartsButtonClick");
        Assert.True(IsOpen("GetMoreLives"));
        Assert.True(buy.activeSelf);
        Assert.True(timer.activeSelf, "the countdown stayed hidden");
    }

    // J26: the first day in the garden gives the first day's bonus; the next calendar day gives the next one.
    [Fact]
    public void J26_TheDailyBonusIsGivenOnceADayInItsOrder()
    {
        GameContent.EnterGarden();
        ProgressData progress = StorageController.Instance.Progress;
        DailyBonusSettings bonuses = DailyBonusController.Instance.LoadBonusData();
        Assert.True(IsOpen("DailyBonusPopup"));
        Assert.Equal(1, progress.DailyBonusCounter);
        Assert.Equal(START_COINS + bonuses.dailyBonuses[0].sets[0].value, GameController.Instance.GetCoins());
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        Assert.False(IsOpen("DailyBonusPopup"));

        // The same day again: nothing more.
        int today = progress.LastTimeUpdatedDailyBonus;
        DailyBonusController.Instance.Refresh();
        Assert.False(IsOpen("DailyBonusPopup"));
        Assert.Equal(1, progress.DailyBonusCounter);

        // Yesterday's bonus taken: today's is the second one.
        progress.LastTimeUpdatedDailyBonus = today - 86400;
        DailyBonusController.Instance.Refresh();
        Assert.True(IsOpen("DailyBonusPopup"));
        Assert.Equal(2, progress.DailyBonusCounter);
        Assert.Equal(today, progress.LastTimeUpdatedDailyBonus);
        Assert.Equal(START_COINS + bonuses.dailyBonuses[0].sets[0].value + bonuses.dailyBonuses[1].sets[0].value,
            GameController.Instance.GetCoins());
    }

    // A missed day drops back to the start of the bonus circle, a longer absence starts over, and after the
    // last day the bonuses begin again from the first.
    [Fact]
    public void TheDailyBonusFallsBackAfterMissedDaysAndStartsOverAfterTheLast()
    {
        GameContent.EnterGarden();
        ProgressData progress = StorageController.Instance.Progress;
        DailyBonusSettings bonuses = DailyBonusController.Instance.LoadBonusData();
        int today = progress.LastTimeUpdatedDailyBonus;
        Start.Input("UIDailyBonusPopup.CloseWindowAction");

        progress.DailyBonusCounter = 4;
        progress.LastTimeUpdatedDailyBonus = today - 2 * 86400;
        DailyBonusController.Instance.Refresh();
        Assert.Equal(((4 - 1) / bonuses.circleStep) * bonuses.circleStep + 1, progress.DailyBonusCounter);

        progress.DailyBonusCounter = 3;
        progress.LastTimeUpdatedDailyBonus = today - 5 * 86400;
        DailyBonusController.Instance.Refresh();
        Assert.Equal(1, progress.DailyBonusCounter);

        // The last day's bonus is an hour of infinite lives.
        progress.DailyBonusCounter = bonuses.dailyBonuses.Count - 1;
        progress.LastTimeUpdatedDailyBonus = today - 86400;
        DailyBonusController.Instance.Refresh();
        Assert.Equal(bonuses.dailyBonuses.Count, progress.DailyBonusCounter);
        Assert.True(GameController.Instance.IsInfiniteLives);
        int hour = bonuses.dailyBonuses[bonuses.dailyBonuses.Count - 1].sets[0].value;
        Assert.InRange(GameController.Instance.GetInfinityLivesTimeLeft(), hour - 5, hour);

        // It was taken yesterday: today's is the first again.
        progress.DailyBonusCounter = bonuses.dailyBonuses.Count;
        progress.LastTimeUpdatedDailyBonus = today - 86400;
        int coins = GameController.Instance.GetCoins();
        DailyBonusController.Instance.Refresh();
        Assert.Equal(1, progress.DailyBonusCounter);
        Assert.Equal(coins + bonuses.dailyBonuses[0].sets[0].value, GameController.Instance.GetCoins());
    }

    // J25: a lives gift waiting in the inbox gives its heart when taken, and waits while the hearts are full.
    [Fact]
    public void J25_ALivesGiftIsTakenFromTheInbox_AndWaitsWhileTheHeartsAreFull()
    {
        GameController game = GameContent.EnterGarden();

        // A lives gift from an absence reward waits in the inbox.
        RequestsManager.Instance.AddRequest(new RequestInfo(null, RequestInfo.RequestType.Gift, 0, LIVES_PACK));
        Assert.True(game.TrySubstractHeart());
        int hearts = game.GetHearts();
        Assert.True(UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel.heartsNotificationElement
            .gameObject.activeInHierarchy, "the waiting gift is not shown");
        UILivesInboxPopup inbox = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
        Start.Input("UIHeartsNotificationElement.OnButtonClick");
        Assert.True(IsOpen("LivesInboxPopup"));
        Assert.Single(inbox.RequestsContainer.GetAllItems());
        Start.Input("UILivesInboxPopup.ProcessAll");
        Assert.Equal(hearts + 1, game.GetHearts());
        Assert.Empty(RequestsManager.Instance.requests);
        Assert.Empty(RequestsManager.Instance.requestsToSave);
        Assert.False(IsOpen("LivesInboxPopup"));

        // With full hearts the gift stays where it is and the player is told the hearts are full.
        RequestsManager.Instance.AddRequest(new RequestInfo(null, RequestInfo.RequestType.Gift, 0, LIVES_PACK));
        Start.Input("UIHeartsNotificationElement.OnButtonClick");
        Assert.True(IsOpen("LivesInboxPopup"));
        Assert.Single(inbox.RequestsContainer.GetAllItems());
        Start.Input("UILivesInboxPopup.ProcessAll");
        Assert.True(IsOpen("LivesFullPopup"));
        Assert.True(IsOpen("LivesInboxPopup"));
        Assert.Single(RequestsManager.Instance.requests);
        Assert.Equal(game.GameSettings.maxHearts, game.GetHearts());
    }

    // J27: back after more than three days away, the absence popup offers the three-day gifts; the life picked
    // there waits in the lives inbox.
    [Fact]
    public void J27_AReturnAfterDaysAwayOffersTheAbsenceGifts()
    {
        GameContent.EnterGarden();
        Assert.False(IsOpen("MissingForNDaysPopup"));
        StorageController.Instance.SaveAll();
        Start.Play(1f);
        SaveUserData save = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
        save.progressData.SaveTime = DateTimeUtils.GetCurrentTime() - 4 * 86400;
        GlobalStorageController.Instance.LocalStorage.SaveUserProgress(save);

        Restart();
        GameContent.EnterGarden();
        Assert.True(IsOpen("MissingForNDaysPopup"));
        UIMissingForNDaysPopup popup = UIMainController.Instance.GetWindow<UIMissingForNDaysPopup>("MissingForNDaysPopup");
        Assert.Equal(3, popup.rewardDay);
        Assert.Equal("MissingFor3DaysGifts", popup.GiftsPack.name);
        Assert.Equal(3, popup.Gifts.Count);
        UIAnimatedGift gift = popup.Gifts[0];
        Assert.Same(popup.GiftsPack.GetGift(0), gift.Origin);
        Assert.True(gift.giftButton.interactable);
        Assert.Empty(RequestsManager.Instance.requests);

        // One gift is picked: all of them close.
        gift.giftButton.onClick.Invoke();
        Assert.DoesNotContain(popup.Gifts, g => g.giftButton.interactable);
        Start.Input("UIAnimatedGift.OnGiftClick");
        Assert.True(Start.PlayUntil(() => !IsOpen("MissingForNDaysPopup"), 10f), "the popup did not close");
        Start.Play(1f);
        RequestInfo request = Assert.Single(RequestsManager.Instance.requests);
        Assert.Equal("MissingFor3DaysGifts", request.Pack);
        Assert.Equal(0, request.Index);
    }

    // The day and chapter rewards of the Pond quest's cutscene: completing the training's last day from the journal
    // shows each popup with its pack, gives it on closing, and the cutscene leaves a mail.
    [Fact]
    public void J27_TheLastQuestOfTheChapterGivesTheDayAndChapterRewards()
    {
        GameController game = ToPond();
        int coins = game.GetCoins();
        int hammers = StorageController.Instance.Progress.GetBooster(BoosterType.Hammer);
        Start.Input("UIGameWindow.OpenJournal");
        Start.Input("UIQuestJournal.OnButtonComplete L1_Q4_Pond");
        Assert.True(IsOpen("DayCompletedRewardPopup"));
        UIDayCompletedRewardPopup dayPopup = UIMainController.Instance.GetWindow<UIDayCompletedRewardPopup>("DayCompletedRewardPopup");
        Assert.Equal("trainingDay2Reward", dayPopup.PackName);
        Assert.Equal(coins, game.GetCoins());
        Start.Input("UIDayCompletedRewardPopup.CloseWindow");
        Assert.Equal(coins + 30, game.GetCoins());
        Assert.Equal(hammers + 1, StorageController.Instance.Progress.GetBooster(BoosterType.Hammer));

        Assert.True(IsOpen("ChapterCompletedRewardPopup"));
        Start.Input("UIChapterCompletedRewardPopup.CloseWindow");
        Assert.Equal(coins + 30 + 200, game.GetCoins());
        Assert.Equal("park", Assets.Scripts.Quests.QuestSystem.Instance.CurrentChaperId);
    }

    // The back button on the day reward popup closes it as its button does: the pack is given and the action ends.
    [Fact]
    public void TheBackButtonOnTheDayRewardGivesThePackAndEndsTheAction()
    {
        GameController game = ToPond();
        int coins = game.GetCoins();
        Start.Input("UIGameWindow.OpenJournal");
        Start.Input("UIQuestJournal.OnButtonComplete L1_Q4_Pond");
        Assert.True(IsOpen("DayCompletedRewardPopup"));
        UIMainController.Instance.CloseAllWindowByEscape();
        Start.Play(0.5f);
        Assert.False(IsOpen("DayCompletedRewardPopup"));
        Assert.Equal(coins + 30, game.GetCoins());
        Assert.True(IsOpen("ChapterCompletedRewardPopup"));
    }

    // J28: a mail left by the Pond cutscene's action is kept in the save, shown in the notifications, read once, and
    // its reward is given when it is closed.
    [Fact]
    public void J28_AMailLeftByAnActionIsKeptAndReadOnce()
    {
        ToPond();
        UINotificationsPanel panel = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel;
        Assert.False(panel.mailNotificationElement.gameObject.activeSelf);
        Start.Input("UIGameWindow.OpenJournal");
        Start.Input("UIQuestJournal.OnButtonComplete L1_Q4_Pond");
        Start.Input("UIDayCompletedRewardPopup.CloseWindow");
        Start.Input("UIChapterCompletedRewardPopup.CloseWindow");
        Assert.Equal(new[] { "welcome_gift" }, MailManager.Instance.mails);
        Assert.True(panel.mailNotificationElement.gameObject.activeSelf);
        StorageController.Instance.SaveAll();
        Start.Play(1f);

        Restart();
        GameController game = GameContent.EnterGarden();
        Assert.Equal(new[] { "welcome_gift" }, MailManager.Instance.mails);
        panel = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel;
        Assert.True(panel.mailNotificationElement.gameObject.activeSelf);
        int coins = game.GetCoins();
        int hammers = StorageController.Instance.Progress.GetBooster(BoosterType.Hammer);

        Start.Input("UIMailNotificationElement.OnGetMailButton");
        Assert.True(IsOpen("MailPopup"));
        Assert.Empty(MailManager.Instance.mails);
        Assert.False(panel.mailNotificationElement.gameObject.activeSelf);
        Start.Input("UIMailPopup.CloseWindow");
        Assert.False(IsOpen("MailPopup"));
        Assert.Equal(coins + 50, game.GetCoins());
        Assert.Equal(hammers + 1, StorageController.Instance.Progress.GetBooster(BoosterType.Hammer));
    }

    // J23: the server's offers reach the game (a German device reads their prices as the server writes them); a coins
    // offer is refused for want of coins (the bank opens, and the offer comes back when the bank closes), then bought; the
    // in-app offer shown in the garden is declined by the billing.
    [Fact]
    public void J23_ACoinsOfferIsRefusedForWantOfCoinsThenBought_AndTheInAppOfferIsDeclined()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            GameController game = GameContent.EnterGarden();
            Start.Input("UIDailyBonusPopup.CloseWindowAction");
            SpecialOffersController offers = game.SpecialOffers;
            Assert.True(Start.PlayUntil(() => offers.HasByKey("coins_offer") && IapController.Instance.IsInitialized(), 10f), "the offers did not arrive");
            Assert.Equal(2.99f, ((StoreSpecialOffer)offers.GetByKey("starter_offer")).GetUSDPrice());
            // The coins offer waits for the second level; the in-app one was shown once the billing was ready.
            Assert.False(offers.GetByKey("coins_offer").IsAvailableOnLocation(SpecialOfferLocation.NoLives));
            Assert.True(StorageController.Instance.IAPHistory.IsOfferViewed(offers.GetByKey("starter_offer")));
            int coins = game.GetCoins();
            Start.Input("UISaleNotificationElement.OnIconClick");
            Assert.True(IsOpen("SpecialOfferPopup"));
            Start.Input("UISpecialOfferPopup.OnBuyButtonClick");
            Start.Play(1f);
            Assert.Equal(coins, game.GetCoins());
            Assert.Equal(0, StorageController.Instance.IAPHistory.GetDepositsCount());

            offers.ShowSpecialOffer(offers.GetByKey("coins_offer"));
            // The popup shows the second offer's rewards only, the first offer's gone from its slots.
            UISpecialOfferPopup popup = UIMainController.Instance.GetWindow<UISpecialOfferPopup>("SpecialOfferPopup");
            Assert.Equal(offers.GetByKey("coins_offer").RewardsList.Rewards.Count, popup.GetComponentsInChildren<UISpecialOfferReward>(true).Length);
            Start.Input("UISpecialOfferPopup.OnBuyButtonClick");
            Assert.True(IsOpen("BankPopup"));
            Assert.Equal(coins, game.GetCoins());
            Start.Input("UIBankPopup.CloseWindowAction");
            Assert.True(IsOpen("SpecialOfferPopup"));
            game.AddCurrency(100, SoftCurrencyType.Coins);
            Start.Input("UISpecialOfferPopup.OnBuyButtonClick");
            Assert.False(IsOpen("SpecialOfferPopup"));
            Assert.Equal(coins + 100 - 120 + 300, game.GetCoins());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // J22: a product's own button in the bank buys that product; the billing stand-in declines it and nothing is given.
    [Fact]
    public void J22_ABankProductIsDeclinedByTheBilling()
    {
        GameController game = GameContent.EnterGarden();
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        Assert.True(Start.PlayUntil(() => IapController.Instance.IsInitialized(), 10f));
        int coins = game.GetCoins();
        Start.Input("UIGameWindow.OnCoinsButtonClick");
        Assert.True(IsOpen("BankPopup"));
        Start.Input("UIProduct.OnButtonClick");
        Start.Play(1f);
        Assert.True(IsOpen("LostConnection"));
        Assert.Equal(coins, game.GetCoins());
        Assert.Equal(0, StorageController.Instance.IAPHistory.GetDepositsCount());
    }

    // ---- helpers ----

    // A tester in the garden who has finished the training's first day (the test panel's "go to quest" for the quest
    // before its last, then the journal): the Pond quest is open.
    private GameController ToPond()
    {
        _content.Server.QaFlag = true;
        GameController game = GameContent.EnterGarden();
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        TestFunctionality test = UnityEngine.Object.FindObjectOfType<TestFunctionality>();
        Start.Input("Dropdown.set_value@TestFunctionality/Quest " + test.match3Key.options.FindIndex(o => o.text == "L1_Q2_Hedges"));
        Start.Input("TestFunctionality.GoToQuest");
        Start.Input("UIGameWindow.OpenJournal");
        Start.Input("UIQuestJournal.OnButtonComplete L1_Q3_Fountain");
        Assert.Equal(Assets.Scripts.Quests.Quest.State.Available, Assets.Scripts.Quests.QuestSystem.Instance.GetQuestByName("L1_Q4_Pond").Status);
        return game;
    }
}
