using System.Collections.Generic;
using System.Reflection;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The debug and test parts as the scenes and prefabs hold them, shown in test builds (GameSettings.IsTest: the server's qa
// flag, or testFunctionality outside production): the garden window's test panel (TestFunctionality, UIChangeLevelMenu,
// TestRewardPopup, the progress reset, the debug values' overlay) and the level HUD's cheats (moves, a bomb, a win, the
// auto-play bot and the screenshot bot) beside the settings panel's finish button.
public static class DebugPanels
{
    public const string LevelsList = "Assets/SettingsBundles/Levels/Match3Levels";

    public static void Register()
    {
        // The level list the screenshot bot's settings name (the settings bundle's).
        Resources.Register(LevelsList, () => AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, "Levels/Match3Levels"));
    }

    // The garden window's test panel (UIGameWindow shows it in test builds): playing any level of a quest, jumping to a
    // quest, the progress and currency cheats, the tutorials' and the device's reset.
    public static void BuildTestPanel(UIGameWindow window)
    {
        GameObject panel = Child(window.gameObject, "TestPanel");
        panel.SetActive(false);
        typeof(UIGameWindow).GetField("match3TestPanel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(window, panel);

        TestFunctionality test = Child(panel, "TestFunctionality").AddComponent<TestFunctionality>();
        test.match3Type = Child(test.gameObject, "Type").AddComponent<Dropdown>();
        test.match3Key = Child(test.gameObject, "Quest").AddComponent<Dropdown>();
        test.match3Level = Child(test.gameObject, "Level").AddComponent<InputField>();
        test.match3LevelAB = Child(test.gameObject, "ABGroup").AddComponent<InputField>();

        UIChangeLevelMenu menu = Child(panel, "ChangeLevelMenu").AddComponent<UIChangeLevelMenu>();
        menu.toogle = Child(menu.gameObject, "Materials").AddComponent<Toggle>();
        menu.levelInput = Child(menu.gameObject, "Level").AddComponent<TMP_InputField>();
        menu.coinsInput = Child(menu.gameObject, "Coins").AddComponent<TMP_InputField>();
        menu.currencyInput = Child(menu.gameObject, "Currency").AddComponent<TMP_InputField>();
        menu.maxZoomCameraInput = Child(menu.gameObject, "MaxZoom").AddComponent<TMP_InputField>();
        menu.currentDayInput = Child(menu.gameObject, "Day").AddComponent<TMP_InputField>();

        Child(panel, "RewardPopup").AddComponent<TestRewardPopup>();
        Child(panel, "ResetProgress").AddComponent<ResetProgress>();
        GameObject overlay = Child(panel, "DebugPanel");
        overlay.AddComponent<DebugPanel>();
        overlay.AddComponent<DebugPanelViewport>();
    }

    // The level HUD's cheats (HUDController shows them in test builds) and the bots they start, and the settings panel
    // with its finish button.
    public static void BuildLevelParts(HUDController hud)
    {
        hud.Cheats = Child(hud.gameObject, "Cheats");
        Button(hud.Cheats, "AddMoves").onClick.AddListener(hud.AddMoves);
        Button(hud.Cheats, "SubMoves").onClick.AddListener(hud.SubMoves);
        Button(hud.Cheats, "SpawnBomb").onClick.AddListener(hud.SpawnBomb);
        Button(hud.Cheats, "FinishWinLevel").onClick.AddListener(hud.FinishWinLevel);

        // The auto-play bot: one play of the loaded level with the bot's default moves limit; its button sends it Work.
        Bot bot = Child(hud.Cheats, "Bot").AddComponent<Bot>();
        bot.LevelsLimits = new List<Bot.LevelLimit>();
        bot.Loops = 0;
        Button(bot.gameObject, "Play").onClick.AddListener(() => bot.SendMessage("Work"));

        // The screenshot bot: every level of the settings' level list, one screenshot each.
        ScreenshotBot screenshots = Child(hud.Cheats, "ScreenshotBot").AddComponent<ScreenshotBot>();
        Button(screenshots.gameObject, "Start").onClick.AddListener(() => screenshots.SetBot(ResourceManager.GetScreenshotBotSettings()));

        if (hud.SettingsPanelTrans == null)
        {
            hud.SettingsPanelTrans = Child(hud.gameObject, "SettingsPanel").AddComponent<UITweenMoveAnimation>();
        }
        UIMatch3SettingsPanel settings = hud.SettingsPanelTrans.GetComponent<UIMatch3SettingsPanel>() ?? hud.SettingsPanelTrans.gameObject.AddComponent<UIMatch3SettingsPanel>();
        settings.MuteSoundButton = Child(settings.gameObject, "Sound").AddComponent<Toggle>();
        settings.MuteMusicButton = Child(settings.gameObject, "Music").AddComponent<Toggle>();
        Button(settings.gameObject, "Finish").onClick.AddListener(settings.OnFinishMatch3Button);
    }

    private static Button Button(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        Button button = go.AddComponent<Button>();
        button.targetGraphic = go.AddComponent<Image>();
        return button;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        return GardenScenes.Child(parent, name, true);
    }
}
