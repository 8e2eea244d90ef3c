// Match-3 jobs on the shipped content, as the host plays them: the additional level's button (J5), the mechanics of
// quest_pieces' levels (J8), the in-level swap booster and a tapped rocket (J10), the level's own window: quit from its
// settings panel, the back button, continue for coins without the coins (J12).
using System;
using System.Linq;
using Match3Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameContent;

/// <summary>
/// Shares the Engine collection, so these runs never overlap the other engine tests that use the
/// same singletons.
/// </summary>
[Collection("Engine")]
public class Match3JobsTests : IDisposable
{
    /// <summary>
    /// Each test gets the build's content anew and releases it in Dispose.
    /// </summary>
    private readonly GameContent _content = GameContent.OfBuild();

    public void Dispose()
    {
        _content.Dispose();
    }

    private void AssertTheLevelRanCleanly()
    {
        // Passes the name prefixes of the level's code to GameContent's check of the run.
        _content.AssertRanCleanly("Match3Engine.", "HUDController.", "Match3Window.", "Window.", "Core.InputModule.");
    }

    // quest_pieces' level, picked from the garden: its first by the quest's button, a later one by the test starter.
    private static void StartPiecesLevel(int level)
    {
        // Level 1 is reached through the quest's own button in the garden. Any other level goes
        // through Match3TestStarter as an additional level.
        ToGarden();
        if (level == 1)
        {
            Tap("UIGameWindow.OnStartMatch3ButtonClick quest_pieces");
        }
        else
        {
            new GameObject("Match3TestStarter").AddComponent<Match3TestStarter>().OnStartMatch3ButtonClick(Match3Type.Additional, "quest_pieces", level);
        }
        Assert.True(Until(() => IsOpen("TasksForLevel")), "the level's task window did not open");
        // The board's random chips from seed 1, set as the level's scene loads. The garden's characters draw from the same
        // numbers as they pick their next actions, at a pace the garden's frames set: they stand by while the level plays.
        foreach (MainCharacterAI ai in UnityEngine.Object.FindObjectsOfType<MainCharacterAI>())
        {
            ai.enabled = false;
        }
        // The handler is declared null first so the lambda can name itself. It unsubscribes on its
        // first call, so it reseeds once, for the level's scene only.
        Action<Scene, LoadSceneMode> seed = null;
        seed = (scene, mode) =>
        {
            SceneManager.sceneLoaded -= seed;
            UnityEngine.Random.InitState(1);
        };
        SceneManager.sceneLoaded += seed;
        Tap("UIMatch3TaskWindow.StartLevel");
        // Waits for the level to load and settle, then checks that the level number asked for was
        // the one loaded.
        Assert.True(Until(() => Match3Loaded() && Settled()), "the level did not start");
        Assert.Equal(level, LevelLoadController.LevelNumber);
    }

    // The swipes, each on a settled board, until the level is won.
    private static void PlayToWin(params string[] swipes)
    {
        foreach (string swipe in swipes)
        {
            // A level won before its swipes run out skips the rest of them.
            if (SessionAssistant.logic.IsComplete)
            {
                break;
            }
            // Each swipe reads "x y Side". For example, "4 2 Top" becomes Swipe(4, 2, Side.Top).
            string[] p = swipe.Split(' ');
            Swipe(int.Parse(p[0]), int.Parse(p[1]), (Side)Enum.Parse(typeof(Side), p[2]));
            // Waits for a win or a settled board before the next swipe. The result is not asserted
            // here; the LevelComplete check decides.
            Until(() => SessionAssistant.logic.IsComplete || Settled());
        }
        Assert.True(Until(() => IsOpen("LevelComplete")), "the level was not won");
    }

    private static CollectingTask Task(int id)
    {
        // The cast throws for a level whose logic is not a CollectLevelLogic.
        return ((CollectLevelLogic)SessionAssistant.logic).GetTask(id);
    }

    private static int Count<T>() where T : UnityEngine.Object
    {
        // FindObjectsOfType finds only active objects, so a destroyed or inactive piece no longer
        // counts.
        return UnityEngine.Object.FindObjectsOfType<T>().Length;
    }

    [Fact]
    public void J5_TheAdditionalLevelsButtonPicksTheNextLevelAndPlaysIt()
    {
        ToGarden();
        Tap("UIAdditionalMatch3Button.OnClickButton");

        Assert.True(Until(() => IsOpen("TasksForLevel")), "the level's task window did not open");
        // The button chose quest_1, and starting it loads the level file lvl_0001.
        Assert.Equal("quest_1", LevelLoadController.QuestId);
        Tap("UIMatch3TaskWindow.StartLevel");
        Assert.True(Until(() => Match3Loaded() && Settled()), "the level did not start");
        Assert.Equal("lvl_0001", LevelLoadController.LevelFileName);
    }

    [Fact]
    public void J8_BushesBottlesColourBottlesColouredItemsAndRiddleBoxes()
    {
        StartPiecesLevel(2);
        Assert.Equal(3, Task(2).Need); // the colour bottle's own count of its colour
        Assert.Equal(1, Count<RiddleBox>());

        Swipe(3, 2, Side.Top);
        // The swipe at (3, 2) must bring task 13 to 2 berries from the two bushes.
        Assert.True(Until(() => Task(13).Collected == 2), "the two berry bushes gave no berries");
        PlayToWin("4 2 Top", "2 1 Bottom", "6 1 Bottom");
        // After the win, no bush, bottle or coloured item is left on the board.
        Assert.Equal(0, Count<BerriesBush>() + Count<Bottle>() + Count<ColoredItem>());
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J8_AMatchBesideTheRiddleBoxThrowsItsItem()
    {
        StartPiecesLevel(2);
        Swipe(4, 2, Side.Top); // the line of three at (4..6, 3), beside the box at (6, 4)
        // The item the box throws here is a bomb.
        Assert.True(Until(() => Count<Bomb>() == 1), "the riddle box threw nothing");
        // Two more seconds and a settled board show that no second item came in the same move, and
        // the box still stands at (6, 4).
        Play(2f);
        Assert.True(Until(Settled), "the board did not settle");
        Assert.Equal(1, Count<Bomb>()); // one item (its spawn count) in the move
        Assert.IsType<RiddleBox>(FieldAssistant.main.GetSlot(6, 4).GetChip());
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J8_PortalsARiverOfTransportersAndACollectorOfJam()
    {
        StartPiecesLevel(3);
        // The chips themselves are kept rather than their slots, so their new slots can be read
        // after they move.
        Chip entering = FieldAssistant.main.GetSlot(1, 4).GetChip();
        Chip onRiver = FieldAssistant.main.GetSlot(3, 0).GetChip();

        Swipe(1, 1, Side.Top);
        // The river chip must reach column 4. The chip that was at (1, 4) must come out of the
        // portal at y 2 or below.
        Assert.True(Until(() => onRiver.parentSlot != null && onRiver.parentSlot.slot.x == 4 && Settled()), "the river did not carry its chip on");
        Assert.True(entering.parentSlot.slot.y <= 2, "the chip above the portal did not come out of its exit");
        PlayToWin("4 2 Bottom");
        Assert.Equal(1, Task(8).Collected);
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J8_ALawnmowerADrillAndHoneyUnderABomb()
    {
        StartPiecesLevel(4);
        Assert.Equal(2, Task(16).Need);

        Swipe(6, 5, Side.Bottom);
        // The drill must be gone, and (3, 5) must then hold a chip.
        Assert.True(Until(() => Count<BidirectionalDrill>() == 0 && FieldAssistant.main.GetSlot(3, 5).GetChip() != null),
            "the drill did not go, or its cell took no chip after it");
        Swipe(6, 1, Side.Bottom);
        Assert.True(Until(() => Task(29).Collected == 1), "the lawnmower did not cross the board");
        PlayToWin("1 3 Bottom");
        Assert.Equal(0, Count<Honey>() + Count<Stone>());
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J8_ALizardHatchesAndIsCaught()
    {
        StartPiecesLevel(5);
        Swipe(6, 4, Side.Top);
        Assert.True(Until(() => Count<Lizard>() == 1 && Settled()), "no lizard hatched");

        PlayToWin("4 1 Bottom");
        Assert.Equal(1, Task(15).Collected);
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J8_AWellAFlowerbedAndAHiddenGnome()
    {
        StartPiecesLevel(6);
        Well well = (Well)FieldAssistant.main.GetSlot(1, 5).GetBlock();
        Swipe(1, 4, Side.Left);
        Assert.True(Until(() => well.level > 1), "the well (level 1) was not emptied and filled again");

        PlayToWin("5 4 Right", "6 1 Bottom");
        Assert.Equal(1, Task(11).Collected);
        // A won level with hidden elements unlocks a fragment of the journal's old photo.
        Assert.Single(GameController.Instance.Journal.GetAllHistoricalPhotos().Single().GetUnlockedFragments());
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J10_TheSwapBoosterSwapsTwoChipsWithoutAMatchForNoMove()
    {
        ToGarden();
        StartQuestLevel();
        Chip left = FieldAssistant.main.GetSlot(0, 5).GetChip();

        // Opens the boosters panel and picks the swap booster. One booster is bought in the window
        // that opens, and picking it again arms it.
        Tap("BoostersButton.OnButtonClickAction");
        Tap("SwapBoosterButton.OnButtonClickAction");
        Tap("UIBuyBoosterWindow.ButtonBuyAction");
        Tap("SwapBoosterButton.OnButtonClickAction");
        // Pressing a slot with the booster armed shows exactly one image mask.
        ControlAssistant.main.OnPointerDown(FieldAssistant.main.GetSlot(0, 5));
        Assert.Equal(1, Count<UIImageMaskController>());
        Swipe(0, 5, Side.Right);
        Assert.True(Until(Settled), "the board did not settle");

        // The chip from (0, 5) now sits at (1, 5) even though no match was made. Moves stay at 10,
        // and the one bought booster is used up.
        Assert.Same(left, FieldAssistant.main.GetSlot(1, 5).GetChip());
        Assert.Equal(10, SessionAssistant.MovesCount);
        Assert.Equal(0, GameController.Instance.GetBoosterCount(BoosterType.Swap));
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J10_ATappedRocketIsSelectedAndTheNextTapFiresIt()
    {
        StartPiecesLevel(1);
        // The wall on the right of (5, 5) stands between it and (6, 5), not between it and the chip below.
        Assert.True(FieldAssistant.main.field.wallsV[5, 5]);
        // The wall blocks the swap to the right but not the one down to (5, 4).
        Assert.False(SessionAssistant.CanMakeSwap(5, 5, 6, 5));
        Assert.True(SessionAssistant.CanMakeSwap(5, 5, 5, 4));
        Assert.True(Until(() => IsOpen("Match3FUE")), "the tutorial did not open");
        Swipe(2, 2, Side.Left);
        // Waits for the square's rocket and for the tutorial to finish before the rocket is
        // tapped.
        Assert.True(Until(() => Settled() && !Match3Engine.FUEController.isFueInProgress), "the square made no rocket");
        SwapRocket rocket = UnityEngine.Object.FindObjectOfType<SwapRocket>();
        Slot slot = rocket.parentSlot.slot;

        // The first click only selects the rocket, so it still exists after a second of play. The
        // second click on the same slot fires it.
        ControlAssistant.main.OnPointerClick(slot);
        Play(1f);
        Assert.False(rocket == null, "the first tap fired the rocket");
        ControlAssistant.main.OnPointerClick(slot);
        Assert.True(Until(() => rocket == null && Settled()), "the second tap did not fire the rocket");
        // Two moves are spent by the end: the square's swipe and the fired rocket.
        Assert.Equal(8, SessionAssistant.MovesCount);
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J12_QuittingFromTheSettingsPanelCostsAHeart_TheBackButtonAsksTheSame()
    {
        ToGarden();
        // Hearts before the level, for the check of one lost heart at the end.
        int hearts = GameController.Instance.GetHearts();
        StartQuestLevel();
        // One move is made before quitting.
        Swipe(2, 1, Side.Bottom);

        Tap("UIMatch3Window.TryCloseWindowByEscapeButton");
        Assert.True(Until(() => IsOpen("QuitMatch3PopUp")), "the back button did not ask to quit");
        // The quit window lists the level's goal with a collect-task item.
        Assert.True(UnityEngine.Object.FindObjectOfType<UIQuitMatch3Window>().TaskItemsContainer.GetComponentInChildren<UICollectTaskInfo>() != null, "the quit window shows no goal");
        // Playing on returns to the level, so the settings panel's route can be tried next.
        Tap("UIQuitMatch3Window.ButtonPlayAction");
        Tap("UIMatch3SettingsPanel.OnButtonCloseMatch3Click");
        Assert.True(Until(() => IsOpen("QuitMatch3PopUp")), "the settings panel did not ask to quit");
        // Closing the quit window and then the try-again window leads back to the garden.
        Tap("UIQuitMatch3Window.ButtonCloseAction");
        Tap("UITryLevelAgainWindow.ButtonCloseAction");
        Assert.True(Until(() => !Match3Loaded() && InGarden()), "the garden did not come back");

        // The level cost one heart in all, even though quitting was asked twice.
        Assert.Equal(hearts - 1, GameController.Instance.GetHearts());
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J12_ContinuingForCoinsWithoutTheCoinsOpensTheBank()
    {
        ToGarden();
        new GameObject("Match3TestStarter").AddComponent<Match3TestStarter>().OnStartMatch3ButtonClick(Match3Type.Additional, "quest_1", 2);
        Tap("UIMatch3TaskWindow.StartLevel");
        Assert.True(Until(() => Match3Loaded() && Settled()), "the level did not start");
        // Leaves exactly 10 coins. With 250 coins, for example, it subtracts 240.
        Assert.True(GameController.Instance.TrySubstractCurrency(GameController.Instance.GetCoins() - 10, SoftCurrencyType.Coins));
        // Reseeding before the two swipes makes the refills repeat, so the moves run out the same
        // way each run.
        UnityEngine.Random.InitState(1);
        Swipe(2, 2, Side.Bottom);
        Swipe(6, 2, Side.Bottom);
        Assert.True(Until(() => IsOpen("OutOfMoves")), "the out of moves window did not open");

        Tap("UIOutOfMovesWindow.ButtonPlayAction");
        Assert.True(Until(() => IsOpen("BankPopup")), "the bank did not open");
        // With only 10 coins the bank opens instead of the level continuing. Coins stay at 10 and
        // moves at 0.
        Assert.Equal(10, GameController.Instance.GetCoins());
        Assert.Equal(0, SessionAssistant.MovesCount);
        Tap("UIBankPopup.CloseWindowAction");
        // Closing the bank brings the out-of-moves window back.
        Assert.True(Until(() => IsOpen("OutOfMoves")), "the out of moves window did not come back");
        AssertTheLevelRanCleanly();
    }
}
