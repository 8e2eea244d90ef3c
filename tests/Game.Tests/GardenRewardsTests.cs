// The garden's rewards and lives through the game as the host starts it (the start button, the server stand-in, the
// garden of host/GardenScenes): special offers (J23), lives (J24), asking for lives and the
// lives inbox (J25), the daily bonus (J26), the absence, day and chapter rewards (J27) and mails (J28). Content the
// project's data lacks (gift packs, the mails catalog, sharing links, offers, some prefabs) is written to
// the test's copy of the build's content (GameContent).
using System;
using System.Collections.Generic;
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

    private const string LIVES_PACK = "GardenLivesGifts";
    private const string DAY_GIFT_PREFAB = "GardenRewardsTests/DayGift";
    private const string CHAPTER_GIFT_PREFAB = "GardenRewardsTests/ChapterGift";

    private const string COINS_OFFER = "{\"id\":\"coins_offer\",\"type\":\"coins\",\"asset\":\"StarterPack\",\"location\":\"NoLives\"," +
        "\"percent\":\"50\",\"lvl\":\"0\",\"purchase\":\"one-time\",\"priority\":\"1\",\"start\":\"0\",\"end\":\"0\"," +
        "\"previousPrice\":\"40\",\"price\":\"20\",\"rewards\":[{\"id\":\"Coins\",\"amount\":\"100\"}]}";

    private readonly GameContent _content = GameContent.OfBuild();

    public GardenRewardsTests()
    {
        // The content these tests need beside the project's: AllGiftsPacks and its gift packs (with their pictures'
        // prefabs), the sharing links and the mails catalog.
        // (An asset the bundle lacks is looked up under Resources: there its references to other assets resolve; the
        // bundle's own gift packs make way for these.)
        File.Delete(Path.Combine(_content.BundlesFolder, "settings", "Assets", "SettingsBundles", "AllGiftsPacks.asset"));
        WriteResource("Assets/SettingsBundles/AllGiftsPacks", "{\"$type\":\"Gifts.AllGiftsPacks\",\"packs\":[\"Gifts/" + LIVES_PACK +
            "\",\"Gifts/MissingFor3DaysGifts\",\"Gifts/trainingDay1Reward\",\"Gifts/trainingReward\"]}");
        // The day reward popup's share button reads the sharing links' settings.
        WriteResource("Assets/SettingsBundles/OpenGraphSharingSettings", "{\"$type\":\"OpenGraphSharingSettings\",\"items\":[]}");
        WriteResource("Mails", "{\"$type\":\"Mails.Mails\",\"mails\":[]}");
        WriteResource("Gifts/OneLife", "{\"$type\":\"Gifts.LivesGift\",\"giftName\":\"Lives\",\"value\":1,\"weight\":1,\"prefab\":\"" + DAY_GIFT_PREFAB + "\"}");
        WriteResource("Gifts/Coins30", "{\"$type\":\"Gifts.CurrencyGift\",\"giftName\":\"Coins\",\"value\":30,\"currencyType\":0,\"weight\":1,\"prefab\":\"" + DAY_GIFT_PREFAB + "\"}");
        WriteResource("Gifts/Hammer1", "{\"$type\":\"Gifts.BoosterGift\",\"giftName\":\"Hammer\",\"value\":1,\"boosterType\":" + (int)BoosterType.Hammer + ",\"weight\":1,\"prefab\":\"" + DAY_GIFT_PREFAB + "\"}");
        WriteResource("Gifts/Coins200", "{\"$type\":\"Gifts.CurrencyGift\",\"giftName\":\"Coins\",\"value\":200,\"currencyType\":0,\"weight\":1,\"prefab\":\"" + CHAPTER_GIFT_PREFAB + "\"}");
        WriteResource("Gifts/" + LIVES_PACK, "{\"$type\":\"Gifts.WeightedGiftsPack\",\"gifts\":{\"_collection\":[\"Gifts/OneLife\"]}}");
        WriteResource("Gifts/MissingFor3DaysGifts", "{\"$type\":\"Gifts.WeightedGiftsPack\",\"gifts\":{\"_collection\":[\"Gifts/OneLife\"]}}");
        WriteResource("Gifts/trainingDay1Reward", "{\"$type\":\"Gifts.GiftsPack\",\"giftList\":[\"Gifts/Coins30\",\"Gifts/Hammer1\"]}");
        WriteResource("Gifts/trainingReward", "{\"$type\":\"Gifts.GiftsPack\",\"giftList\":[\"Gifts/Coins200\"]}");
        Resources.RegisterPrefab(DAY_GIFT_PREFAB, () => GiftPrefab<UIDayRewardGift>());
        Resources.RegisterPrefab(CHAPTER_GIFT_PREFAB, () =>
        {
            GameObject prefab = GiftPrefab<UIChapterRewardGift>();
            UIChapterRewardGift gift = prefab.GetComponent<UIChapterRewardGift>();
            gift.bundleName = "commonresources";
            gift.fullPath = "Assets/Prefabs/ResBundles/UI/AreasIcons/";
            gift.chapterSpriteName = "Garden.png";
            return prefab;
        });
        Restart();
    }

    // A new process on the same device, with the absence popup these tests need.
    private void Restart()
    {
        _content.Restart();
        // The absence popup with one gift to pick under its layout (the garden's prefab has none).
        Resources.RegisterPrefab("UI/Windows/MissingForNDaysPopup", () =>
        {
            GameObject prefab = GardenScenes.WindowPrefab("MissingForNDaysPopup", typeof(UIMissingForNDaysPopup));
            GameObject gift = new GameObject("Gift");
            gift.transform.SetParent(prefab.GetComponent<UIMissingForNDaysPopup>().layout.transform, false);
            gift.AddComponent<UIAnimatedGift>();
            Blanks.Fill(gift);
            return prefab;
        });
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

    // J25: asking for lives before any Facebook login offers the sign-in; a lives gift waiting in the inbox
    // gives its heart when taken (and waits while the hearts are full); the server's gifts are accepted.
    [Fact]
    public void J25_LivesAreAskedForAndTakenFromTheInbox()
    {
        GameController game = GameContent.EnterGarden();
        Start.Input("UIGameWindow.OnHeartsButtonClick");
        Assert.True(IsOpen("LivesPopup"));
        Start.Input("UILivesPopup.AskForLives");
        Assert.False(IsOpen("LivesPopup"));
        Assert.True(IsOpen("FacebookSignIn"));
        Assert.False(IsOpen("AskLivesPopup"));
        UIMainController.Instance.GetWindow("FacebookSignIn").CloseWindow();

        // A player who logged in to Facebook before is taken to its login; refused, no send-lives popup opens.
        StorageController.Instance.Progress.EverLoginToFacebook = true;
        Start.Input("UIGameWindow.OnHeartsButtonClick");
        Start.Input("UILivesPopup.SendLives");
        Start.Play(1f);
        Assert.False(IsOpen("FacebookSignIn"));
        Assert.False(IsOpen("SendLivesPopup"));
        Assert.False(FacebookActions.IsFacebookLoggedIn());

        // A lives gift from an absence reward waits in the inbox.
        RequestsManager.Instance.AddRequest(new RequestInfo(null, RequestInfo.RequestType.Gift, 0, LIVES_PACK));
        Assert.True(game.TrySubstractHeart());
        int hearts = game.GetHearts();
        Assert.True(UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel.heartsNotificationElement
            .gameObject.activeInHierarchy, "the waiting gift is not shown");
        // The container destroys its own children before it lists the items: the items' root and templates are kept
        // beside it (the window prefab here gives them as blank children of the container).
        UILivesInboxPopup inbox = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
        UILivesInboxContainer container = inbox.RequestsContainer;
        foreach (Transform t in new Transform[] { container.elementsRoot, container.requestItem.transform, container.giftItem.transform })
        {
            t.SetParent(container.transform.parent, false);
        }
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
        UIAnimatedGift gift = Assert.Single(popup.Gifts);
        Assert.Same(popup.GiftsPack.GetGift(0), gift.Origin);
        Assert.True(gift.giftButton.interactable);
        Assert.Empty(RequestsManager.Instance.requests);

        gift.giftButton.onClick.Invoke();
        Assert.False(gift.giftButton.interactable);
        Start.Input("UIAnimatedGift.OnGiftClick");
        Assert.True(Start.PlayUntil(() => !IsOpen("MissingForNDaysPopup"), 10f), "the popup did not close");
        Start.Play(1f);
        RequestInfo request = Assert.Single(RequestsManager.Instance.requests);
        Assert.Equal("MissingFor3DaysGifts", request.Pack);
        Assert.Equal(0, request.Index);
    }

    // The day and chapter rewards of the quest actions: each popup shows its pack and gives it on closing,
    // which ends the action.
    [Fact]
    public void TheDayAndChapterRewardActionsGiveTheirPacks()
    {
        GameContent.EnterGarden();
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        GameController game = GameController.Instance;
        Assets.Scripts.Quests.Quest quest = Assets.Scripts.Quests.QuestSystem.Instance.GetQuestByName("L1_Q3_Fountain");
        Assets.Scripts.Cutscene.ActionStage stage = new Assets.Scripts.Cutscene.ActionStage();
        stage.ParentQuest = quest;
        Assets.Scripts.Cutscene.ActionStageNode node = new Assets.Scripts.Cutscene.ActionStageNode();
        node.action.Add(new Assets.Scripts.Cutscene.DailyRewardNode());
        node.action.Add(new Assets.Scripts.Cutscene.ChapterRewardNode());
        node.SetActions(stage);
        Assets.Scripts.Cutscene.ActionBase dayReward = stage.ActionQueue[0];
        Assets.Scripts.Cutscene.ActionBase chapterReward = stage.ActionQueue[1];

        int coins = game.GetCoins();
        int hammers = StorageController.Instance.Progress.GetBooster(BoosterType.Hammer);
        dayReward.Start();
        Assert.True(IsOpen("DayCompletedRewardPopup"));
        UIDayCompletedRewardPopup dayPopup = UIMainController.Instance.GetWindow<UIDayCompletedRewardPopup>("DayCompletedRewardPopup");
        Assert.Equal("trainingDay1Reward", dayPopup.PackName);
        Assert.Equal(coins, game.GetCoins());
        Start.Input("UIDayCompletedRewardPopup.CloseWindow");
        Assert.Equal(coins + 30, game.GetCoins());
        Assert.Equal(hammers + 1, StorageController.Instance.Progress.GetBooster(BoosterType.Hammer));
        Assert.Equal(Assets.Scripts.Cutscene.ActionBase.State.Completed, dayReward.CurrentState);

        chapterReward.Start();
        Assert.True(IsOpen("ChapterCompletedRewardPopup"));
        Assert.Equal(coins + 30, game.GetCoins());
        Start.Input("UIChapterCompletedRewardPopup.CloseWindow");
        Assert.Equal(coins + 30 + 200, game.GetCoins());
        Assert.Equal(Assets.Scripts.Cutscene.ActionBase.State.Completed, chapterReward.CurrentState);
    }

    // The back button on the day reward popup closes it as its button does: the pack is given and the action ends.
    [Fact]
    public void TheBackButtonOnTheDayRewardGivesThePackAndEndsTheAction()
    {
        GameContent.EnterGarden();
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        GameController game = GameController.Instance;
        Assets.Scripts.Cutscene.ActionStage stage = new Assets.Scripts.Cutscene.ActionStage();
        stage.ParentQuest = Assets.Scripts.Quests.QuestSystem.Instance.GetQuestByName("L1_Q3_Fountain");
        Assets.Scripts.Cutscene.ActionStageNode node = new Assets.Scripts.Cutscene.ActionStageNode();
        node.action.Add(new Assets.Scripts.Cutscene.DailyRewardNode());
        node.SetActions(stage);
        Assets.Scripts.Cutscene.ActionBase dayReward = stage.ActionQueue[0];
        int coins = game.GetCoins();

        dayReward.Start();
        Start.Play(0.5f);
        UIMainController.Instance.CloseAllWindowByEscape();
        Start.Play(0.5f);
        Assert.False(IsOpen("DayCompletedRewardPopup"));
        Assert.Equal(coins + 30, game.GetCoins());
        Assert.Equal(Assets.Scripts.Cutscene.ActionBase.State.Completed, dayReward.CurrentState);
    }

    // J28: a quest action leaves a mail; it is kept in the save, shown in the notifications, and read once.
    [Fact]
    public void J28_AMailLeftByAnActionIsKeptAndReadOnce()
    {
        GameContent.EnterGarden();
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        UINotificationsPanel panel = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel;
        Assert.False(panel.mailNotificationElement.gameObject.activeSelf);

        Assets.Scripts.Cutscene.AddMailNode node = new Assets.Scripts.Cutscene.AddMailNode();
        node.mailName = "Mail.Welcome.Text";
        node.GetAction(null).Start();
        Assert.Equal(new[] { "Mail.Welcome.Text" }, MailManager.Instance.mails);
        Assert.True(panel.mailNotificationElement.gameObject.activeSelf);
        StorageController.Instance.SaveAll();
        Start.Play(1f);

        Restart();
        GameContent.EnterGarden();
        Assert.Equal(new[] { "Mail.Welcome.Text" }, MailManager.Instance.mails);
        panel = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel;
        Assert.True(panel.mailNotificationElement.gameObject.activeSelf);

        Start.Input("UIMailNotificationElement.OnGetMailButton");
        Assert.True(IsOpen("MailPopup"));
        Assert.Empty(MailManager.Instance.mails);
        Assert.False(panel.mailNotificationElement.gameObject.activeSelf);
        Start.Input("UIMailPopup.CloseWindow");
        Assert.False(IsOpen("MailPopup"));
    }

    // J23: the server's offers reach the game; a coins offer shown where the hearts ran out is bought with coins,
    // and, once seen, it is not offered again.
    [Fact]
    public void J23_ACoinsOfferFromTheServerIsShownOnceAndBought()
    {
        File.WriteAllText(Path.Combine(_content.BundlesFolder, "offers.json"), "[" + COINS_OFFER + "]");
        RegisterOfferPrefabs();
        GameContent.EnterGarden();
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        GameController game = GameController.Instance;
        SpecialOffersController offers = game.SpecialOffers;
        Assert.True(Start.PlayUntil(() => offers.HasByKey("coins_offer"), 10f), "the offer did not arrive");
        Assert.False(offers.ShowSpecialOffer(SpecialOfferLocation.Bank));
        // The game showed it once the billing was ready (closed by now): it counts as seen. The sale notification opens it.
        Assert.True(StorageController.Instance.IAPHistory.IsOfferViewed(offers.GetByKey("coins_offer")));

        int coins = game.GetCoins();
        offers.ShowSpecialOffer(offers.GetByKey("coins_offer"));
        Assert.True(IsOpen("SpecialOfferPopup"));
        Start.Input("UISpecialOfferPopup.OnBuyButtonClick");
        Assert.False(IsOpen("SpecialOfferPopup"));
        Assert.Equal(coins - 20 + 100, game.GetCoins());

        // Seen once, the offer is not offered again.
        Assert.False(offers.ShowSpecialOffer(SpecialOfferLocation.NoLives));
        offers.ShowRandomSpecialOffer(SpecialOfferLocation.NoLives);
        Assert.False(IsOpen("SpecialOfferPopup"));
    }

    // Short of coins, buying the offer sends the player to the bank and spends nothing; an offer for a later level,
    // or one whose time is over, is not offered.
    [Fact]
    public void AnOfferWithoutCoinsOpensTheBankAndUnreachableOffersAreNotShown()
    {
        string later = COINS_OFFER.Replace("\"coins_offer\"", "\"later_offer\"").Replace("\"lvl\":\"0\"", "\"lvl\":\"50\"");
        string over = COINS_OFFER.Replace("\"coins_offer\"", "\"over_offer\"").Replace("\"end\":\"0\"", "\"end\":\"1000\"");
        File.WriteAllText(Path.Combine(_content.BundlesFolder, "offers.json"), "[" + COINS_OFFER + "," + later + "," + over + "]");
        RegisterOfferPrefabs();
        GameContent.EnterGarden();
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        GameController game = GameController.Instance;
        SpecialOffersController offers = game.SpecialOffers;
        Assert.True(Start.PlayUntil(() => offers.HasByKey("coins_offer"), 10f), "the offers did not arrive");
        Assert.True(offers.HasByKey("later_offer") && offers.HasByKey("over_offer"));
        Assert.False(offers.GetByKey("later_offer").IsAvailableOnLocation(SpecialOfferLocation.NoLives));
        Assert.True(offers.GetByKey("over_offer").Expired);
        Assert.False(offers.GetByKey("over_offer").IsAvailableOnLocation(SpecialOfferLocation.NoLives));

        Assert.True(game.TrySubstractCurrency(game.GetCoins() - 5, SoftCurrencyType.Coins));
        offers.ShowSpecialOffer(offers.GetByKey("coins_offer"));
        UIBaseSpecialOfferPopup popup = UIMainController.Instance.GetWindow<UIBaseSpecialOfferPopup>("SpecialOfferPopup");
        Assert.True(popup.IsWindowVisible());
        Start.Input("UISpecialOfferPopup.OnBuyButtonClick");
        Assert.True(IsOpen("BankPopup"));
        Assert.Equal(5, game.GetCoins());
    }

    // ---- helpers ----

    private void WriteResource(string path, string json)
    {
        string file = Path.Combine(_content.ResourcesFolder, path + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, json);
    }

    // The offer popup and its reward pictures, which the uibundle names (no such prefabs are in the data).
    private static void RegisterOfferPrefabs()
    {
        Resources.RegisterPrefab("SpecialOfferPopup", () =>
        {
            // The popup's fixed reward places: one here. (Its blank layout group lists the rewards other than coins
            // as well; with both, a reopened popup would lose its rewards' pictures, so the offers here give coins.)
            GameObject prefab = GardenScenes.WindowPrefab("SpecialOfferPopup", typeof(UISpecialOfferPopup));
            foreach (UIElementPlacement placement in prefab.GetComponentsInChildren<UIElementPlacement>(true))
            {
                GameObject slot = new GameObject("Slot", typeof(RectTransform));
                slot.transform.SetParent(placement.transform, false);
                placement.positions = new[] { slot.GetComponent<RectTransform>() };
            }
            return prefab;
        });
        Resources.RegisterPrefab("Reward_coins", () =>
        {
            GameObject prefab = new GameObject("Reward_coins");
            prefab.AddComponent<UISpecialOfferReward>();
            Blanks.Fill(prefab);
            return prefab;
        });
    }

    private static GameObject GiftPrefab<T>() where T : UIBaseGift
    {
        GameObject prefab = new GameObject(typeof(T).Name);
        prefab.AddComponent<T>();
        Blanks.Fill(prefab);
        return prefab;
    }
}
