// Match-3 tutorials (J31) and the screenshot and auto-play bots (J43) in quest levels started from the garden as
// LevelTests starts one, on the shipped content (the tutorial of quest_pieces' first level).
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
        // quest_pieces' first level teaches the rocket: one step, "swap (2,2) left", that closes a square of four.
        ToGarden();
        Tap("UIGameWindow.OnStartMatch3ButtonClick quest_pieces");
        UnityEngine.Random.InitState(1);
        Tap("UIMatch3TaskWindow.StartLevel");
        Assert.True(Until(() => IsOpen("Match3FUE")), "the tutorial's window did not open");
        UIMatch3FUEWindow window = UIMainController.Instance.GetWindow<UIMatch3FUEWindow>("Match3FUE");
        Assert.StartsWith("Swap to close the square", window.textElement.text);
        Assert.True(Match3Engine.FUEController.isFueInProgress);

        // Another swap is refused while the step waits; its own swap is played and ends the step.
        Swipe(5, 1, Side.Bottom);
        Assert.Equal(10, SessionAssistant.MovesCount);
        Swipe(2, 2, Side.Left);
        Assert.Equal(9, SessionAssistant.MovesCount);
        Assert.True(Until(() => !Match3Engine.FUEController.isFueInProgress && !IsOpen("Match3FUE")), "the tutorial did not end");
        Assert.False(MonoSingleton<StorageController>.Instance.data.fueData.IsFueCompleted("quest_pieces_rocket"));

        // The rest of the level (J8): a wall between two chips refuses their swap; the bomb's blast breaks the stone,
        // the box and the block of four cells; the line over the jelly clears it and wins the level.
        Swipe(5, 6, Side.Right);
        Assert.Equal(9, SessionAssistant.MovesCount);
        Swipe(2, 5, Side.Bottom);
        Assert.True(Until(() => Settled() && FieldAssistant.main.GetSlot(1, 5).GetBlock() == null), "the bomb did not break the stone");
        Assert.Null(FieldAssistant.main.GetSlot(1, 3).GetBlock());
        Assert.Null(FieldAssistant.main.GetSlot(4, 4).GetBlock());
        Swipe(5, 1, Side.Bottom);
        Assert.True(Until(() => IsOpen("LevelComplete")), "the level was not won");
        Assert.True(MonoSingleton<StorageController>.Instance.data.fueData.IsFueCompleted("quest_pieces_rocket"));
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

        // The walk left quest_pieces' first level's tutorial waiting for its swap (and barring the quit) over the later
        // levels, as the build runs tutorials under the bots too: the bot plays quest_1's level after a new start.
        _content.Restart();
        ToGarden();
        StartQuestLevel();
        LevelLogic level = SessionAssistant.logic;
        Tap("Button.Press@Cheats/Bot/Play");
        Assert.True(Until(() => SessionAssistant.logic == null && FieldAssistant.main.allSlots.Count == 0, 60f), "the bot did not end the level");
        Assert.True(level.IsComplete, "the bot ended the level before its tasks were done");
        AssertTheLevelRanCleanly();
    }
}
