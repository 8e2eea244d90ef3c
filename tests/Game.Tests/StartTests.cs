// The start as the host plays it (host/Start and GardenScenes) against the server stand-in and the content of
// src/Resources and src/Bundles: the start screen's button, log-in (online and offline), the version gate, the content
// bundles (with the lost-connection retry) and the garden with its save restored.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameContent;

[Collection("Engine")]
public class StartTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own content from OfBuild,
    /// which Dispose frees at the end.
    /// </summary>
    private readonly GameContent _content = GameContent.OfBuild();
    /// <summary>
    /// Only the J3 tests set this, when they start a second server on the stopped one's port; the
    /// other tests leave it null, which is why Dispose checks it.
    /// </summary>
    private GameServerStandIn _server;

    public void Dispose()
    {
        if (_server != null)
        {
            _server.Stop();
        }
        _content.Dispose();
    }

    [Fact]
    public void J1_TheStartButtonLogsInAndReachesTheGarden_OrStartsOfflineWithoutTheServer()
    {
        // The online start stores a game token and an id in PlayerPrefs, and the test matches both
        // against the server's account for that token.
        PressStart();
        Assert.True(Start.PlayUntil(InGarden, 30f), "the garden was not reached online");
        Assert.True(GameServer.Instance.IsOnline());
        GameServerStandIn.Account account = _content.Server.GetAccountByToken(PlayerPrefs.GetString(Constants.GetKeyGameToken()));
        Assert.NotNull(account);
        Assert.Equal(account.Id, PlayerPrefs.GetString(Constants.GetKeyGameId()));
        Assert.Equal("CityMajor", SceneManager.GetActiveScene().name);

        // Stopping the server before the restart makes the second start run offline, and the id
        // saved by the first start must still be in PlayerPrefs.
        _content.Server.Stop();
        _content.Restart();
        PressStart();
        Assert.True(Start.PlayUntil(InGarden, 30f), "the garden was not reached offline");
        Assert.False(GameServer.Instance.IsOnline());
        Assert.Equal(account.Id, PlayerPrefs.GetString(Constants.GetKeyGameId()));
    }

    [Fact]
    public void J2_AnOlderBuildIsAskedToUpdate_SoftlyOrHard()
    {
        // A latest version one build above the running one makes this build older; while
        // LeastVersion still allows it, the popup must offer a soft, skippable update.
        _content.Server.LatestVersion = ResourceManager.GetGeneralSettings().GetBuildNumber() + 1;
        PressStart();
        Assert.True(Start.PlayUntil(() => IsOpen("UpdatePopup"), 10f), "no update popup");
        Assert.Equal(UIUpdatePopup.UpdateType.SoftUpdate, UIMainController.Instance.GetWindow<UIUpdatePopup>("UpdatePopup").updateType);
        Start.Input("UIUpdatePopup.SkipButtonAction");
        Assert.True(Start.PlayUntil(InGarden, 30f), "a soft update was not skippable");

        _content.Restart();
        // Raising the least accepted version to the latest turns the same one-build gap into a
        // hard update, which has no skip.
        _content.Server.LeastVersion = _content.Server.LatestVersion;
        PressStart();
        Assert.True(Start.PlayUntil(() => IsOpen("UpdatePopup"), 10f), "no update popup");
        Assert.Equal(UIUpdatePopup.UpdateType.HardUpdate, UIMainController.Instance.GetWindow<UIUpdatePopup>("UpdatePopup").updateType);
        // Three seconds of play give a hard update time to carry on wrongly; by then the settings
        // bundle must not be listed.
        Start.Play(3f);
        Assert.False(AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsServerContainsBundle("settings"), "a hard update went on");
    }

    [Fact]
    public void J3_TheBundlesLoadAfterALostConnectionIsRetried()
    {
        // With the server down from the start, the first request fails and must bring up the
        // lost-connection popup.
        _content.Server.Stop();
        PressStart();
        Assert.True(Start.PlayUntil(() => IsOpen("LostConnection"), 15f), "no lost-connection popup without the server");

        // A new server on the same port and folder lets the popup's accept retry against it; the
        // test keeps it in _server so that Dispose stops it.
        _server = Start.StartServer(_content.Server.Port, Path.Combine(_content.Folder, "server"));
        Start.Input("UILostConnectionPopup.OnAcceptButtonClick");
        Assert.True(Start.PlayUntil(InGarden, 30f), "the garden was not reached after the retry");
        foreach (string bundle in new[] { "commonresources", "settings", "uibundle", "characters", "audio", "loc0def" })
        {
            Assert.True(AssetBundlesLoader.Instance.IsAssetBundleLoaded(bundle), bundle + " was not loaded");
        }
        // A value of 1 means the loading progress reached its end.
        Assert.Equal(1f, SceneLoader.Instance.GetBundlesLoadingProgressValue());
        Assert.NotNull(ResourceManager.GetGameSettings());
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "bundles_11.json")));
    }

    // J3 after the list: the connection lost during a bundle's download (the garden's, asked for after the first ones;
    // the server stops answering, then drops what waits) asks for the retry instead of counting the bundle as loaded;
    // back online, the retry loads it.
    [Fact]
    public void J3_ABundleWhoseDownloadIsLostAfterTheListIsServedIsRetried()
    {
        string error;
        Start.Load("GameStart");
        Start.Play(1f);
        Assert.True(Start.Tap(new[] { "UIStartScreenWindow.OnStartButtonClick" }, out error), error);
        Assert.True(Start.PlayUntil(() => AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsServerContainsBundle("loc0def"), 30f),
            "the bundle list was not served");
        // A listener that accepts connections but never answers holds the port, so the garden's
        // bundle request waits instead of failing at once.
        _content.Server.Stop();
        TcpListener unanswering = new TcpListener(IPAddress.Loopback, _content.Server.Port);
        unanswering.Start();
        // The wait ends once the garden's bundle is asked for, shown by the progress string "0/1"
        // (none of one bundle loaded); only then is the listener stopped, dropping the waiting
        // request.
        bool asked = Start.PlayUntil(() => GameController.HasInstance && GameController.Instance.Locations != null
            && GameController.Instance.Locations.GetLoadingProgressString() == "0/1", 30f);
        // The listener is stopped whatever the wait returned, before the assert, so a failed wait
        // still frees the port.
        unanswering.Stop();
        Assert.True(asked, "the garden's bundle was not asked for");
        Assert.True(Start.PlayUntil(() => IsOpen("LostConnection"), 30f), "no lost-connection popup for the lost bundle");
        Assert.False(AssetBundlesLoader.Instance.IsAssetBundleLoaded("loc0def"), "the lost bundle counted as loaded");

        _server = Start.StartServer(_content.Server.Port, Path.Combine(_content.Folder, "server"));
        Start.Input("UILostConnectionPopup.OnAcceptButtonClick");
        Assert.True(Start.PlayUntil(InGarden, 30f), "the garden was not reached after the retry");
        Assert.True(AssetBundlesLoader.Instance.IsAssetBundleLoaded("loc0def"), "the bundle was not loaded by the retry");
    }

    [Fact]
    public void J4_TheGardenIsReadyWithTheSaveRestored()
    {
        bool ready = false;
        // The handler is kept in a variable so that the finally block can remove this same
        // delegate from the static event, and a later test does not raise it.
        Action onReady = () => ready = true;
        GameController.OnGameReady += onReady;
        try
        {
            EnterGarden();
            Assert.True(ready, "OnGameReady was not raised");
            Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("L1_Q1_Welcome").Status);
            Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("quest_1").Status);
            Assert.NotNull(GameController.Instance.Locations.GetBuildingByName("Fountain"));
            // The expected total is taken before the add: with 100 coins it is 125, and that
            // number must come back after the restart.
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins) + 25;
            GameController.Instance.AddCurrency(25, SoftCurrencyType.Coins);
            // The save, then a second of play, comes before the restart, so that the next start
            // reads the added coins.
            Assets.Scripts.Core.StorageController.Instance.SaveAll();
            Start.Play(1f);

            _content.Restart();
            PressStart();
            Assert.True(Start.PlayUntil(InGarden, 30f), "the garden was not reached again");
            Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("L1_Q1_Welcome").Status);
        }
        finally
        {
            GameController.OnGameReady -= onReady;
        }
    }
}
