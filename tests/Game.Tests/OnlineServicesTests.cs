// The online services as the host drives them on the shipped content, with the sign-in and ad stand-ins: the Facebook
// sign-in with its reward, friends and invites (J34), lives asked and sent between two devices of one server (J25), a
// Facebook account of another game account linked to this one (J33), Google Play sign-in and reports (J37), the
// notifications of a game that quits (J38), the rewarded videos of the garden (J39), and analytics with the user id and
// A/B group and the game's log sent when the server asks (J41).
using System;
using System.IO;
using System.Linq;
using Area730.Notifications;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static GameContent;

[Collection("Engine")]
public class OnlineServicesTests : IDisposable
{
    private readonly GameContent _content = GameContent.OfBuild();

    public void Dispose()
    {
        _content.Dispose();
    }

    [Fact]
    public void J34_TheFacebookSignInGivesItsRewardListsFriendsAndSendsInvites()
    {
        // A device whose owner never signs in to the game: a friend to invite.
        OnDevice("friend");
        ToGarden();
        OnDevice("player");
        ToGarden();
        int coins = GameController.Instance.GetCoins();

        SignInFromTheLivesPopup("SendLives", "Cancel");
        Assert.False(FacebookActions.IsFacebookLoggedIn());
        Assert.False(IsOpen("SendLivesPopup"));
        SignInFromTheLivesPopup("SendLives", "SignIn");
        Assert.True(Until(() => IsOpen("SendLivesPopup")), "the lives were not offered after the sign-in");
        Assert.Equal(coins + ResourceManager.GetGameSettings().facebook_login_reward_coins, GameController.Instance.GetCoins());
        string id = PlayerPrefs.GetString(Constants.GetKeyGameId());
        Assert.True(Until(() => _content.Server.GetAccount(id).Services.ContainsKey("facebook")), "the server did not link the sign-in");

        Tap("UISendLivesPopup.Close");
        Tap("UIInvitePopup.Invite");
        Assert.True(Until(() => IsOpen("InviteFriendsPopup")), "the invite window did not open");
        UIInviteFriendsPopUp invite = UIMainController.Instance.GetWindow<UIInviteFriendsPopUp>("InviteFriendsPopup");
        Assert.True(Until(() => invite.FriendsContainer.Count() == 1), "the friend to invite was not listed");
        Tap("UIInviteFriendsPopUp.InviteFriends");
        Assert.False(StorageController.Instance.Progress.GetWindowsInfo("InviteFriendsPopup").isNeed);
    }

    [Fact]
    public void J25_LivesAskedOnOneDeviceAreSentFromTheOtherAndTakenFromTheInbox()
    {
        OnDevice("b");
        ToGarden();
        SignInFromTheLivesPopup("SendLives", "SignIn");

        OnDevice("a");
        ToGarden();
        Assert.True(GameController.Instance.TrySubstractHeart());
        int hearts = GameController.Instance.GetHearts();
        SignInFromTheLivesPopup("AskForLives", "SignIn");
        Assert.True(Until(() => IsOpen("AskLivesPopup")), "the friends to ask were not shown");
        Tap("UIAskLivesPopup.AskLives");
        Assert.True(Until(() => _content.Server.Requests.Count(r => r.Contains("gifts.send")) == 1), "the ask was not sent");

        // Each inbox is reached from the garden back after a level: a lost one here, a won one on the other device.
        OnDevice("b");
        ToGarden();
        StartQuestLevel();
        Swipe(2, 1, Side.Bottom);
        Tap("UIMatch3Window.TryCloseWindowByEscapeButton");
        Tap("UIQuitMatch3Window.ButtonCloseAction");
        Tap("UITryLevelAgainWindow.ButtonCloseAction");
        Assert.True(Until(() => !Match3Loaded() && InGarden()), "the garden did not come back");
        Tap("UIHeartsNotificationElement.OnButtonClick");
        UILivesInboxPopup inbox = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
        Assert.True(Until(() => inbox.RequestsContainer.Count() == 1), "the ask did not reach the inbox");
        Tap("UILivesInboxPopup.ProcessAll");
        Assert.True(Until(() => _content.Server.Requests.Count(r => r.Contains("gifts.send")) == 2), "no life was sent");
        Assert.True(Until(() => !IsOpen("LivesInboxPopup")), "the empty inbox stayed open after the send");

        OnDevice("a");
        ToGarden();
        StartQuestLevel();
        WinTheFirstLevel();
        Tap("UILevelCompleteWindow.ButtonLocationAction");
        Assert.True(Until(() => !Match3Loaded() && InGarden()), "the garden did not come back");
        Tap("UIHeartsNotificationElement.OnButtonClick");
        inbox = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
        Assert.True(Until(() => inbox.RequestsContainer.Count() == 1), "the life did not reach the inbox");
        Tap("UILivesInboxPopup.ProcessAll");
        Assert.True(Until(() => GameController.Instance.GetHearts() == hearts + 1), "the life was not taken");
        Assert.True(Until(() => !IsOpen("LivesInboxPopup")), "the empty inbox stayed open after the life was taken");

        // With the server gone, the inbox (opened as its badge opens it) stops waiting and shows the lost connection.
        _content.Server.Stop();
        inbox.OpenPopup();
        Assert.True(Until(() => GameObject.Find("LivesInboxPopup/_lostConnectionBlock") != null), "the inbox went on waiting for the lost server");
    }

    [Fact]
    public void J33_SigningInWithTheFacebookAccountOfAnotherGameAccountLinksItHere()
    {
        OnDevice("first");
        ToGarden();
        SignInFromTheLivesPopup("SendLives", "SignIn");
        string first = PlayerPrefs.GetString(Constants.GetKeyGameId());
        string facebookUser = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
        Assert.True(Until(() => _content.Server.GetAccount(first).Services.ContainsKey("facebook")), "the first account was not linked");

        OnDevice("second");
        ToGarden();
        SignInFromTheLivesPopup("SendLives", "SignIn " + facebookUser);
        string second = PlayerPrefs.GetString(Constants.GetKeyGameId());
        Assert.True(Until(() => _content.Server.GetAccount(second).Services.ContainsKey("facebook")), "the sign-in was not linked here");
        Assert.Contains(_content.Server.Requests, r => r.Contains("link.service -> ok"));
        Assert.False(_content.Server.GetAccount(first).Services.ContainsKey("facebook"));
    }

    // J33 and J32's reload: the first account's save differs (a won level); the second device takes it in the garden,
    // which reloads with it in the same run (its quests kept alive, so nothing throws), its saves go on and its
    // additional-level button opens its level.
    [Fact]
    public void J33_TheOtherAccountsSaveTakenInTheGardenIsShownInTheSameRun()
    {
        OnDevice("first");
        ToGarden();
        SignInFromTheLivesPopup("SendLives", "SignIn");
        Tap("UISendLivesPopup.Close");
        StartQuestLevel();
        WinTheFirstLevel();
        Tap("UILevelCompleteWindow.ButtonLocationAction");
        Assert.True(Until(() => !Match3Loaded() && InGarden()), "the garden was not back");
        string first = PlayerPrefs.GetString(Constants.GetKeyGameId());
        string facebookUser = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
        int coins = GameController.Instance.GetCoins();

        OnDevice("second");
        ToGarden();
        // Coins earned once the sign-in's reward is saved, while the saves are compared, are not reset to the save.
        Tap("UIGameWindow.OnHeartsButtonClick");
        Tap("UILivesPopup.SendLives");
        Tap("UIFacebookloginPopUp.FbLoginButtonAction");
        string error = null;
        Assert.True(Until(() => Start.Tap(new[] { "FacebookLoginDialog.SignIn", facebookUser }, out error)), error);
        Assert.True(Until(() => StorageController.Instance.Progress.GiveFBGift), "the sign-in's reward was not given");
        GameController.Instance.AddCurrency(25, SoftCurrencyType.Coins);
        int unsaved = GameController.Instance.GetCoins();
        Assert.True(Until(() => IsOpen("SavesResolverWindow")), "the saves were not offered");
        Assert.Equal(unsaved, GameController.Instance.GetCoins());
        string date = _content.Server.GetSaveDate(first);
        Tap("UISavesResolver.SelectServerSaves");
        Tap("Button.Press@selectButton");
        Assert.True(Until(() => InGarden() && GameController.Instance.GetCoins() == coins), "the chosen save was not shown");
        Assert.Equal(first, PlayerPrefs.GetString(Constants.GetKeyGameId()));
        Assert.True(Until(() => _content.Server.GetSaveDate(first) != date), "the saves did not go on");
        Tap("UIAdditionalMatch3Button.OnClickButton");
        Assert.True(Until(() => IsOpen("TasksForLevel")), "the additional level did not open");
        _content.AssertRanCleanly("QuestSystem", "UIAdditionalMatch3Button");
    }

    [Fact]
    public void J37_SignedInToGooglePlayAWonLevelReachesTheLeaderboard()
    {
        ToGarden();
        Tap("UIGameWindow.OnGpButtonClick");
        Assert.True(GplayServices.Connected);
        Assert.Equal("true", PlayerPrefs.GetString("IsConnectedToGp"));

        // The next start signs in silently (Entry in GameStart).
        _content.Restart();
        Assert.False(GplayServices.Connected);
        ToGarden();
        Assert.True(GplayServices.Connected);
        StartQuestLevel();
        Swipe(2, 1, Side.Bottom);
        Swipe(6, 1, Side.Bottom);
        Tap("UILevelCompleteWindow.ButtonLocationAction");
        Assert.True(Until(() => GooglePlayGames.PlayGamesPlatform.Reports.Any(r => r.StartsWith("score ") && r.EndsWith(" 1"))), "no score was reported");
    }

    [Fact]
    public void J38_AGameThatQuitsWaitingForAHeartSchedulesItsNotifications()
    {
        ToGarden();
        Assert.True(GameController.Instance.TrySubstractHeart());
        string id = PlayerPrefs.GetString(Constants.GetKeyGameId());
        Play(1f);

        Start.Quit();

        Notification local = AndroidNotifications.ScheduledNotifications.First();
        Assert.Equal("Your lives are back", local.Title);
        Assert.InRange(local.DelayMs, 1700000L, 1800000L);
        Assert.True(Until(() => _content.Server.Notifications.Any(n => n.AccountId == id && n.Body.Contains("\"template\":\"HeartsRecovered\""))),
            "the Facebook notification was not asked for");
    }

    [Fact]
    public void J39_AWatchedBusinessVideoPaysItsRewardStartsItsCooldownAndHidesTheAdsItem()
    {
        ToGarden();
        AdsItem item = UnityEngine.Object.FindObjectOfType<AdsItem>();
        Assert.True(item.pivot.activeSelf);

        int coins = GameController.Instance.GetCoins();
        Tap("UIBusinessManager.OpenBussiness true");
        Tap("UIBusinessSlot.GetMoney");
        Assert.Equal("Watch a short video for a reward?", UIMainController.Instance.GetWindow<UIAskAdsPopup>("AskAdsPopup").context.text);
        Tap("UIAskAdsPopup.OnContinueButtonAction");

        Assert.Equal(coins + 20, GameController.Instance.GetCoins());
        Assert.True(AdvertisementManager.Instance.GetTimeLeftByType(PlayType.OnScene) > 0);
        // A second video is refused until the cooldown ends.
        Tap("UIBusinessSlot.GetMoney");
        Tap("UIAskAdsPopup.OnContinueButtonAction");
        Assert.Equal(coins + 20, GameController.Instance.GetCoins());
        UIBusinessSlot slot = UnityEngine.Object.FindObjectOfType<UIBusinessSlot>();
        Assert.True(slot.counter.gameObject.activeSelf);
        Assert.False(slot.getMoneyButton.activeSelf);
        Play(6f);
        Assert.False(item.pivot.activeSelf);
    }

    [Fact]
    public void J41_EventsCarryTheUserAndItsABGroupAndTheLogGoesToTheServerWhenAsked()
    {
        ToGarden();
        string id = PlayerPrefs.GetString(Constants.GetKeyGameId());
        Assert.True(Until(() => _content.Server.Tracked.Any(t => t.Body.Contains("\"event\":\"location\"") && t.Body.Contains("\"user\":\"" + id + "\""))),
            "the garden's first event was not tracked with the user");
        Assert.Equal("B", GameController.Instance.GetABTestGroupId());

        _content.Server.ForceLogs = true;
        Assert.True(Until(() => _content.Server.Logs.Any(l => l.AccountId == id && l.Body.Contains("SaveAll Complete"))), "the log was not sent");
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "log.txt")));
    }

    // Another device of the machine, on the same server: the game running quits, and the process starts again with
    // that data folder.
    private void OnDevice(string name)
    {
        Start.Quit();
        Runner.Reset();
        Device.persistentDataPath = Path.Combine(_content.Folder, name);
        _content.Restart();
    }

    // The hearts button, the lives popup's action, the sign-in popup's button and the sign-in dialog's answer.
    private static void SignInFromTheLivesPopup(string action, string answer)
    {
        Tap("UIGameWindow.OnHeartsButtonClick");
        Tap("UILivesPopup." + action);
        Tap("UIFacebookloginPopUp.FbLoginButtonAction");
        Tap("FacebookLoginDialog." + answer);
    }
}
