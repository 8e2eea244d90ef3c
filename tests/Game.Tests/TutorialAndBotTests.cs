// Match-3 tutorials (J31) and the auto-play bot (J43) in quest levels started from the garden as LevelTests starts one,
// on the shipped content (the tutorial of quest_pieces' first level).
using System;
using System.Collections.Generic;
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
    public void J43_TheBotPlaysTheLevelByItselfToItsEnd()
    {
        ToGarden();
        StartQuestLevel();

        // The bot as the test scene holds it: a moves limit for the level, one play, no loops.
        Bot bot = SessionAssistant.main.gameObject.AddComponent<Bot>();
        bot.LevelsLimits = new List<Bot.LevelLimit> { new Bot.LevelLimit { levelNum = LevelLoadController.loadedLevelNum, movesLimit = 30 } };
        bot.Loops = 0;
        UnityEngine.Random.InitState(1);
        bot.Invoke("Work", 0f); // nothing in src/ starts it: its Work is private, called by name as Unity's Invoke can

        CollectingTask task = ((CollectLevelLogic)SessionAssistant.logic).GetTask(0);
        int moves = 30;
        Assert.True(Until(() =>
        {
            moves = SessionAssistant.logic != null ? SessionAssistant.MovesCount : moves;
            return SessionAssistant.logic == null && FieldAssistant.main.allSlots.Count == 0;
        }, 60f), "the bot did not end the level");
        Assert.True(task.Collected >= task.Need, "the bot ended the level before its task was done");
        Assert.InRange(moves, 1, 29);
        AssertTheLevelRanCleanly();
    }
}
