// Match-3 tutorials (J31) and the screenshot and auto-play bots (J43) in a quest level started from the garden as LevelTests starts one,
// against the server stand-in serving a copy of the build's bundles and a copy of its Resources (the tutorial's assets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Core;
using Match3Engine;
using Xunit;
using static GameContent;

[Collection("Engine")]
public class TutorialAndBotTests : IDisposable
{
    private readonly GameContent _content = GameContent.OfBuild();

    public void Dispose()
    {
        _content.Dispose();
    }

    // Nothing the level's, the tutorial's or the bot's code ran failed.
    private void AssertTheLevelRanCleanly()
    {
        _content.AssertRanCleanly("Match3Engine.", "HUDController.", "UIMatch3FUEWindow.");
    }

    // A swipe (GameContent.Swipe), then the board settled again.
    private static void Swipe(int x, int y, Side side)
    {
        GameContent.Swipe(x, y, side);
        Assert.True(Until(Settled), "the board did not settle");
    }

    [Fact]
    public void J31_ALevelsTutorialShowsItsStepLetsOnlyItsMoveAndIsDoneWithTheLevel()
    {
        // The tutorial of quest_1's first level: one step, "swap (2,1) down", that lines up the bottom row's three.
        _content.Write("Bundles/settings/Assets/SettingsBundles/FUESettings.asset",
            "{\"$type\": \"Match3Engine.NewFUE.FUESettings\", \"settings\": [\"FUE/Quest1\"]}");
        _content.Write("Resources/FUE/Quest1.json", "{\"$type\": \"Match3Engine.NewFUE.FUESettingsItem\", \"key\": \"quest_1_swap\","
            + " \"steps\": [{\"mechanic\": \"FUE/Quest1Mechanic\", \"condition\": {\"match3Type\": 2, \"match3TypeKey\": \"quest_1\", \"match3Level\": 1}}]}");
        _content.Write("Resources/FUE/Quest1Mechanic.json", "{\"$type\": \"Match3Engine.NewFUE.FUEMechanic\", \"actions\": [\"FUE/Quest1Swap\"]}");
        _content.Write("Resources/FUE/Quest1Swap.json", "{\"$type\": \"Match3Engine.NewFUE.FUEMatchSlotsAction\", \"condition\": {\"movesCount\": 1},"
            + " \"data\": {\"popupTextKey\": \"FUE.SwapDown\", \"popupShownPositions\": [{\"x\": 0, \"y\": -400}], \"popupHidePositions\": {\"x\": 0, \"y\": -1200},"
            + " \"maskProperties\": {\"isOn\": true, \"size\": {\"x\": 135, \"y\": 270}, \"pivot\": {\"x\": 0.5, \"y\": 0.5}, \"opacity\": 1},"
            + " \"centerSlot\": {\"x\": 2, \"y\": 1}, \"nearSlot\": {\"x\": 2, \"y\": 0}, \"availSlots\": [{\"x\": 2, \"y\": 1}, {\"x\": 2, \"y\": 0}]}}");
        ToGarden();
        StartQuestLevel();

        Assert.True(Until(() => IsOpen("Match3FUE")), "the tutorial's window did not open");
        UIMatch3FUEWindow window = UIMainController.Instance.GetWindow<UIMatch3FUEWindow>("Match3FUE");
        Assert.Equal("FUE.SwapDown", window.textElement.text);
        Assert.True(Match3Engine.FUEController.isFueInProgress);

        // Another swap is refused while the step waits; its own swap is played and ends the step.
        UnityEngine.Random.InitState(1);
        Swipe(6, 1, Side.Bottom);
        Assert.Equal(10, SessionAssistant.MovesCount);
        Swipe(2, 1, Side.Bottom);
        Assert.Equal(9, SessionAssistant.MovesCount);
        Assert.True(Until(() => !Match3Engine.FUEController.isFueInProgress && !IsOpen("Match3FUE")), "the tutorial did not end");
        Assert.False(MonoSingleton<StorageController>.Instance.data.fueData.IsFueCompleted("quest_1_swap"));

        // The tutorial is marked done when the level is won.
        if (!SessionAssistant.logic.IsComplete)
        {
            Swipe(6, 1, Side.Bottom);
        }
        Assert.True(Until(() => IsOpen("LevelComplete")), "the level was not won");
        Assert.True(MonoSingleton<StorageController>.Instance.data.fueData.IsFueCompleted("quest_1_swap"));
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J43_TheLevelsCheatsRunTheScreenshotBotOverTheLevels_ThenTheBotPlaysTheLevelToItsEnd()
    {
        // A tester's account (the server's qa flag): the level's HUD shows its cheats.
        _content.Server.QaFlag = true;
        ToGarden();
        StartQuestLevel();

        // The screenshot bot loads each level of the shipped list in turn and takes its picture.
        System.Xml.Linq.XElement last = System.Xml.Linq.XDocument.Load(Path.Combine(_content.BundlesFolder,
            "settings/Assets/SettingsBundles/Levels/Match3Levels.xml")).Descendants("LevelGroup").Last();
        UnityEngine.Random.InitState(1);
        Tap("Button.Press@Cheats/ScreenshotBot/Start");
        Assert.True(Until(() => LevelLoadController.QuestId == (string)last.Attribute("key")
            && LevelLoadController.LevelFileName == (string)last.Descendants("level").Last().Attribute("file") && Settled(), 120f),
            "the screenshot bot did not reach the last level");
        Play(3f);

        LevelLogic level = SessionAssistant.logic;
        Tap("Button.Press@Cheats/Bot/Play");
        Assert.True(Until(() => SessionAssistant.logic == null && FieldAssistant.main.allSlots.Count == 0, 60f), "the bot did not end the level");
        Assert.True(level.IsComplete, "the bot ended the level before its tasks were done");
        AssertTheLevelRanCleanly();
    }
}
