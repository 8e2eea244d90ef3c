// The game's own code on the engine stand-in's player loop (J40, the player id in the settings): the settings
// window copies the player's id to the clipboard and opens the copy-id popup, whose coroutine closes it after
// its time has passed on the frames the runner plays.
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("Engine")]
public class EngineTests : IDisposable
{
    private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));
    private GameServerAccount _previousAccount;

    public EngineTests()
    {
        Runner.Reset();
        Directory.CreateDirectory(_dataFolder);
        Device.persistentDataPath = _dataFolder;
        ResourceManager.ClearCache();
        Resources.Register("GameSettings", () => ScriptableObject.CreateInstance<GameSettings>());
    }

    public void Dispose()
    {
        if (_previousAccount != null)
        {
            GameServer.Instance.ChangeAccount(_previousAccount);
        }
        Runner.Reset();
        ResourceManager.ClearCache();
        Device.persistentDataPath = null;
        try
        {
            Directory.Delete(_dataFolder, true);
        }
        catch (IOException)
        {
        }
    }

    [Fact]
    public void ThePlayerIdIsCopiedAndItsPopupClosesItselfInTime()
    {
        GameObject api = new GameObject("GameServerAPI");
        // The updater stays off until the game server starts it, as on the scene's server object.
        api.AddComponent<GameServerUpdater>().enabled = false;
        api.AddComponent<GameServerAPI>();
#pragma warning disable CS0618 // the account is put back after the test: GameServer lives for the whole run
        _previousAccount = GameServer.Instance.GetAccount();
#pragma warning restore CS0618
        GameServer.Instance.ChangeAccount(new GameServerAccount("player-42", "token-42"));

        GameObject root = new GameObject("UIRoot");
        GameObject popupObject = new GameObject(UIConstants.POPUP_COPY_ID);
        popupObject.SetActive(false);
        popupObject.transform.SetParent(root.transform, false);
        UICopyIDPopup popup = popupObject.AddComponent<UICopyIDPopup>();
        popup.text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        popup.timeToClose = 3f;
        root.AddComponent<UIMainController>();
        UISettingsWindow settings = new GameObject("SettingsWindow").AddComponent<UISettingsWindow>();

        settings.OnGetFbIdButtonClick();

        Assert.Equal("player-42", UniClipboard.GetText());
        Assert.True(popup.IsWindowVisible());
        Runner.Run(2.5f);
        Assert.True(popup.IsWindowVisible());
        Runner.Run(1f);
        Assert.False(popup.IsWindowVisible());
        Assert.True(popup.IsWindowCompletelyClosed());
    }
}
