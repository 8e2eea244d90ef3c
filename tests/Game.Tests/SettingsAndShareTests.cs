// The settings window (J40) and the zoo share (J35) from the garden's buttons, on the content and prefabs the project
// ships (host/SettingsWindow, the settings bundle's SharingSettings).
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static GameContent;

[Collection("Engine")]
public class SettingsAndShareTests : IDisposable
{
    private readonly GameContent _content = GameContent.OfBuild();

    public void Dispose()
    {
        _content.Dispose();
    }

    // J40: music and sound off, the push toggle, a name (a bad character refused), the player id copied, and the
    // language switched from the settings button; after a restart the game reads the choices back.
    [Fact]
    public void J40_TheSettingsChosenInTheGardenAreKeptAfterARestart()
    {
        GameController game = EnterGarden();
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        Assert.True(AudioManager.Instance.IsMusicOn());
        Start.Input("UIGameWindow.OnSettingsButtonClick");
        Assert.True(IsOpen("Settings"));
        Start.Input("UISettingsWindow.OnSwitchMusic false");
        Start.Input("UISettingsWindow.OnSwitchSound false");
        Assert.False(AudioManager.Instance.gameMusic.enabled);
        bool push = GameController.PushEnabled;
        Start.Input("UISettingsWindow.OnPushButtonClick");
        Assert.NotEqual(push, GameController.PushEnabled);

        Start.Input("UISettingsWindow.OnChangeNameButtonClick");
        Assert.True(IsOpen("UserInput"));
        Start.Input("TMP_InputField.Append Em!ma");
        Start.Input("UIUserInputWindow.OnSubmitButtonClick");
        Assert.Equal("Emma", game.GetUserInput("name"));

        Start.Input("UISettingsWindow.OnGetFbIdButtonClick");
        Assert.Equal(GameServer.Instance.GetActualId, UniClipboard.GetText());
        Assert.True(IsOpen("CopyIDPopup"));
        Start.Play(3f);
        Assert.False(IsOpen("CopyIDPopup"));

        Start.Input("UISettingsWindow.OnSwitchLanguage");
        Assert.Equal(new[] { "DE", "EN" }, Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<UILanguageButton>(), b => b.text.text));
        Start.Input("UIChangeLanguageMenu.SwitchLanguage 0");
        Assert.Equal("Namen ändern", Language.Get("SettingsWindow.ChangeName", "Common"));
        // The game goes to the background: the save keeps the language.
        Runner.SendApplicationPause(true);
        Start.Play(1f);

        _content.Restart();
        EnterGarden();
        Assert.False(AudioManager.Instance.IsMusicOn());
        Assert.False(AudioManager.Instance.IsSoundOn());
        Assert.NotEqual(push, GameController.PushEnabled);
        Assert.Equal("Emma", GameController.Instance.GetUserInput("name"));
        Assert.Equal(LanguageCode.DE, Language.CurrentLanguage());
    }

    // J40: the settings' rate-us popup: a high rating opens the store, a low one writes to support.
    [Fact]
    public void J40_AHighRatingOpensTheStoreAndALowOneWritesToSupport()
    {
        EnterGarden();
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        Device.openedUrls.Clear();
        Start.Input("UIGameWindow.OnSettingsButtonClick");
        Start.Input("UISettingsWindow.OnRateUsButtonClick");
        Assert.True(IsOpen("RateUsPopup"));
        Start.Input("UIRateUsPopup.Estimate 4");
        Start.Input("UIRateUsPopup.RateUs");
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", Assert.Single(Device.openedUrls));
        Assert.True(Assets.Scripts.Core.StorageController.Instance.Progress.EverRatedUs);

        Device.openedUrls.Clear();
        Start.Input("UIGameWindow.OnSettingsButtonClick");
        Start.Input("UISettingsWindow.OnRateUsButtonClick");
        Start.Input("UIRateUsPopup.Estimate 2");
        Start.Input("UIRateUsPopup.RateUs");
        Assert.StartsWith("mailto:support@mail.example?subject=", Assert.Single(Device.openedUrls));
    }

    // J35: the HUD's share button opens the zoo share, which captures the garden; shared, the window closes when the
    // player comes back to the game, and the garden's window and HUD are back.
    [Fact]
    public void J35_TheZooShareCapturesTheGardenAndClosesWhenThePlayerComesBack()
    {
        EnterGarden();
        Start.Input("UIDailyBonusPopup.CloseWindowAction");
        Start.Input("UIGameWindow.OnShareButtonClick");
        Assert.True(IsOpen("ZooShareWindow"));
        UIZooShareWindow window = UIMainController.Instance.GetWindow<UIZooShareWindow>("ZooShareWindow");
        Assert.Equal("My garden", window.title);
        Start.Input("UIZooShareWindow.OnSubmitButtonAction");
        Assert.True(Start.PlayUntil(() => window.mainImage.sprite != null, 5f));
        Assert.True(File.Exists(Path.Combine(_content.Data, "zoo_share.png")));

        Start.Input("UIZooShareWindow.OnShareButtonAction");
        Assert.True(SharingManager.Instance.isProcessing);
        Start.Input("focus false");
        Start.Input("focus true");
        Assert.False(SharingManager.Instance.isProcessing);
        Assert.False(IsOpen("ZooShareWindow"));
        Assert.True(IsOpen("GameUI"), "the garden's window did not come back");
        Assert.True(UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel.gameObject.activeSelf, "its HUD did not come back");
    }
}
