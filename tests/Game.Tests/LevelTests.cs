// Match-3 levels from the start, as the host plays them (host/Start and the scenes of GardenScenes and Match3Scenes),
// against the server stand-in and the content of src/Bundles: a level picked from the garden, its data loaded into
// the field, swaps played as the input module passes them on, a win and a loss back to the garden.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Match3Engine;
using UnityEngine;
using Xunit;
using static GameContent;

/// <summary>
/// The Engine collection makes xUnit run these tests one after another, since they share static
/// engine state such as GameController.Instance and FieldAssistant.main.
/// </summary>
[Collection("Engine")]
public class LevelTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own GameContent from
    /// OfBuild, and Dispose releases it when the test ends.
    /// </summary>
    private readonly GameContent _content = GameContent.OfBuild();

    public void Dispose()
    {
        _content.Dispose();
    }

    // Nothing the level's own code ran failed (the garden behind it is other tests' business).
    private void AssertTheLevelRanCleanly()
    {
        // The four prefixes (the Match3Engine namespace and three class names) limit the check to
        // the level's engine, HUD and windows; GameContent.AssertRanCleanly decides what counts as
        // clean.
        _content.AssertRanCleanly("Match3Engine.", "HUDController.", "Match3Window.", "MovesWindow.");
    }

    private static AdditionalMatch3Data QuestLevel()
    {
        // The tests compare this data's l with the level number they expect the quest to be at
        // after a win or a loss.
        return GameController.Instance.GetMatch3Data("quest_1", Match3Type.Additional);
    }

    private static bool Gone(Chip chip)
    {
        // Chip is a Unity component, so Unity's overloaded == makes a destroyed chip equal null; a
        // chip that still exists but is detached from its slot also counts as gone.
        return chip == null || chip.parentSlot == null;
    }

    // The editor started from its scene, given the path of its levels' list: the balance list shipped in the streaming
    // assets, with one st<number>.xml a level. The shipped list comes back and the levels the editor saved go, as it ends.
    private void InTheEditor(Action<string> use, params string[] savedLevels)
    {
        string list = Path.Combine(Application.streamingAssetsPath, "Match3Levels.xml");
        // The shipped text is read before the editor starts, so the finally block can restore it
        // even when the editor or the test body throws.
        string shipped = File.ReadAllText(list);
        try
        {
            Start.Load("Match3SceneCreator");
            // HasInstance is checked first so that Instance is not read before the loader exists.
            Assert.True(Until(() => AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings")), "the editor's start loaded no settings");
            use(list);
        }
        finally
        {
            // The list is restored before the saved levels are deleted, and this runs even after a
            // failed assertion, so later tests start from the shipped list.
            File.WriteAllText(list, shipped);
            foreach (string level in savedLevels)
            {
                // File.Delete does not throw for a file that is not there, so a level the test
                // never got to save is harmless here.
                File.Delete(Path.Combine(Application.streamingAssetsPath, level + ".xml"));
            }
        }
    }

    private static int ColourAt(int x, int y)
    {
        // GetSlot returns null for a hole, such as (3, 0) in lvl_0001, so callers pass only
        // coordinates that have a slot.
        Chip chip = FieldAssistant.main.GetSlot(x, y).GetChip();
        // -1 marks an empty slot, which lets J42 compare a removed chip and a colour in one array.
        return chip == null ? -1 : chip.id;
    }

    [Fact]
    public void J5_TheQuestsButtonPicksItsLevel()
    {
        ToGarden();
        Tap("UIGameWindow.OnStartMatch3ButtonClick quest_1");

        Assert.True(Until(() => IsOpen("TasksForLevel")), "the level's task window did not open");
        // The quest, type and level number are already set when the task window opens, before
        // StartLevel is tapped.
        Assert.Equal("quest_1", LevelLoadController.QuestId);
        Assert.Equal(Match3Type.Additional, LevelLoadController.Match3Type);
        Assert.Equal(1, LevelLoadController.LevelNumber);
        Tap("UIMatch3TaskWindow.StartLevel");
        Assert.True(Until(() => Match3Loaded() && Settled()), "the level did not start");
    }

    [Fact]
    public void J6_TheLevelsDataIsLoadedIntoTheField()
    {
        ToGarden();
        StartQuestLevel();

        // The size, the hole and the colours asserted below are those of lvl_0001 in the bundled
        // content.
        Assert.Equal("lvl_0001", LevelLoadController.LevelFileName);
        Assert.Equal(7, FieldAssistant.main.field.width);
        Assert.Equal(6, FieldAssistant.main.field.height);
        Assert.Null(FieldAssistant.main.GetSlot(3, 0));
        // Colours are chip ids: (0, 0) and (2, 1) hold colour 0 and (2, 0) holds colour 1, the
        // layout J7's swap relies on.
        Assert.Equal(0, ColourAt(0, 0));
        Assert.Equal(1, ColourAt(2, 0));
        Assert.Equal(0, ColourAt(2, 1));
        // This is the level's move budget: J7 expects one fewer after a swap, and J10 expects a
        // booster to leave it unchanged.
        Assert.Equal(10, SessionAssistant.MovesCount);
    }

    [Fact]
    public void J7_ASwapMatchesClearsRefillsAndSpendsAMove()
    {
        ToGarden();
        StartQuestLevel();
        // The chips are kept as object references because the refill puts new chips on the same
        // slots, and Gone checks the old objects.
        Chip a = FieldAssistant.main.GetSlot(0, 0).GetChip();
        Chip b = FieldAssistant.main.GetSlot(1, 0).GetChip();
        Chip moved = FieldAssistant.main.GetSlot(2, 1).GetChip();
        // Seeding UnityEngine.Random makes every random draw after this point repeat from run to
        // run.
        UnityEngine.Random.InitState(1);
        // The chip from (2, 1) goes down to (2, 0), which the test expects to make a line of three
        // with (0, 0) and (1, 0).
        Swipe(2, 1, Side.Bottom);
        Assert.True(Until(Settled), "the board did not settle");

        Assert.True(Gone(a) && Gone(b) && Gone(moved), "the line of three was not cleared");
        CollectingTask task = ((CollectLevelLogic)SessionAssistant.logic).GetTask(0);
        // The check is >= 3, not == 3, because cascades after the refill can collect more.
        Assert.True(task.Collected >= 3, "the cleared chips were not collected");
        // A chip on every slot shows that the refill filled the holes left by the line.
        foreach (Slot slot in FieldAssistant.main.allSlots)
        {
            Assert.NotNull(slot.GetChip());
        }
        Assert.Equal(9, SessionAssistant.MovesCount);
        // The HUD's panel counts the moves (a moves level hides only the time) and the goal's slot its chips.
        UILevelProgressPanel panel = HUDController.Instance.ProgressPanel;
        Assert.True(panel.MovesCountLabel.isActiveAndEnabled && !panel.TimeLeftLabel.isActiveAndEnabled, "the panel does not show the moves alone");
        Assert.Equal("9", panel.MovesCountLabel.text);
        // The panel finds the goal's slot by the id of the chips the task collects.
        UICollectTaskInfo goal = panel.GetSlot(task.TargetId);
        Assert.True(goal.isActiveAndEnabled, "the goal has no slot on the panel");
        Assert.Equal(task.Collected, goal.Count);
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J9_ABoosterBoughtBeforeTheLevelIsOnTheFieldAtItsStartAndSpentByTheFirstMove()
    {
        ToGarden();
        // Coins are read before the purchase, so the test can check that exactly the price from
        // BoostersSettings was spent.
        int coins = GameController.Instance.GetCoins();
        Tap("UIGameWindow.OnStartMatch3ButtonClick quest_1");
        Assert.True(Until(() => IsOpen("TasksForLevel")), "the level's task window did not open");

        // None in stock: the booster's button offers it for coins, and the bought one is selected.
        Tap("UIMatch3TaskWindow.OnBoosterButtonClick TwoBombs");
        Assert.True(Until(() => IsOpen("BuyBooster")), "the buy window did not open");
        Tap("UIBuyBoosterWindow.ButtonBuyAction");
        Assert.True(Until(() => IsOpen("TasksForLevel")), "the task window did not come back");
        Assert.Equal(coins - GameController.Instance.BoostersSettings.GetBoosterPrice(BoosterType.TwoBombs), GameController.Instance.GetCoins());
        Assert.True(GameController.Instance.IsBoosterSelected(BoosterType.TwoBombs));

        UnityEngine.Random.InitState(1);
        Tap("UIMatch3TaskWindow.StartLevel");
        // TwoBombs shows up on the field as two SwapRocket chips, and the wait lasts until both
        // are there.
        Assert.True(Until(() => Match3Loaded() && Settled() && FieldAssistant.main.allSlots.FindAll(x => x.GetChip() is SwapRocket).Count == 2),
            "the two rockets were not put on the field");
        // The booster stays in stock while its rockets stand on the field; the first swap spends
        // it.
        Assert.Equal(1, GameController.Instance.GetBoosterCount(BoosterType.TwoBombs));
        Swipe(2, 1, Side.Bottom);
        // The count is read right after Swipe, without waiting for the board to settle.
        Assert.Equal(0, GameController.Instance.GetBoosterCount(BoosterType.TwoBombs));
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J10_TheHammerClearsTheTappedChipAndIsSpent()
    {
        ToGarden();
        // The hammer is given, not bought, so the level starts with one in stock.
        GameController.Instance.AddBooster(BoosterType.Hammer, 1);
        StartQuestLevel();
        Chip chip = FieldAssistant.main.GetSlot(0, 0).GetChip();

        // The boosters' panel is opened before the hammer's own button is tapped.
        Tap("BoostersButton.OnButtonClickAction");
        Tap("HammerBoosterButton.OnButtonClickAction");
        // The tap on the slot goes straight to ControlAssistant's click handler; Play(2f) runs the
        // game on before the checks.
        ControlAssistant.main.OnPointerClick(FieldAssistant.main.GetSlot(0, 0));
        Play(2f);

        Assert.True(Gone(chip), "the hammered chip is still there");
        Assert.Equal(0, GameController.Instance.GetBoosterCount(BoosterType.Hammer));
        // Using a booster spends no move, so the count stays at the level's 10.
        Assert.Equal(10, SessionAssistant.MovesCount);
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J11_AWonLevelIsSavedAndTheQuestMovesOn()
    {
        ToGarden();
        StartQuestLevel();

        WinTheFirstLevel();
        Tap("UILevelCompleteWindow.ButtonLocationAction");
        Assert.True(Until(() => !Match3Loaded()), "the garden did not come back");

        Assert.Equal(2, QuestLevel().l);
        // The save file is encrypted text. It is decrypted with StringCipher and read as
        // SaveUserData JSON, which shows the win was written to disk and not only held in memory.
        string save = EncryptStringSample.StringCipher.Decrypt(File.ReadAllText(Path.Combine(Application.persistentDataPath, "data.json")), "SAVE_ENCRYPTION_KEY_PLACEHOLDER");
        AdditionalMatch3Data saved = JsonUtility.FromJson<SaveUserData>(save).progressData.additionalMatch3Levels.Find(x => x.key == "quest_1");
        Assert.Equal(2, saved.l);

        // The quest goes on with its second level, picked again from the garden's window.
        Assert.Equal(2, Assets.Scripts.Quests.QuestSystem.Instance.GetQuestByName("quest_1").GetMatch3Level());
        // The garden's window has to be open again before the next level is started.
        Assert.True(Until(() => IsOpen("GameUI")), "the garden's window did not open again");
        StartQuestLevel();
        Assert.Equal("lvl_0002", LevelLoadController.LevelFileName);
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J12_OutOfMovesAndGivingUpGoesBackToTheGardenLessAHeart()
    {
        ToGarden();
        int hearts = GameController.Instance.GetHearts();
        // Level 2 is started directly through the starter's handler, with the type, quest name and
        // number as arguments, rather than through the garden's button.
        new GameObject("Match3TestStarter").AddComponent<Match3TestStarter>().OnStartMatch3ButtonClick(Match3Type.Additional, "quest_1", 2);
        Assert.True(Until(() => IsOpen("TasksForLevel")), "the level's task window did not open");
        Tap("UIMatch3TaskWindow.StartLevel");
        Assert.True(Until(() => Match3Loaded() && Settled()), "the level did not start");
        Assert.Equal("lvl_0002", LevelLoadController.LevelFileName);
        // lvl_0002 has a block on (4, 0).
        Assert.NotNull(FieldAssistant.main.GetSlot(4, 0).GetBlock());

        UnityEngine.Random.InitState(1);
        // The out-of-moves window is awaited right after these two swaps, so together they are
        // expected to use up the level's moves.
        Swipe(2, 2, Side.Bottom);
        Swipe(6, 2, Side.Bottom);
        Assert.True(Until(() => IsOpen("OutOfMoves")), "the out of moves window did not open");
        // Closing the out-of-moves window leads to the try-again window, and closing that one
        // gives the level up.
        Tap("UIOutOfMovesWindow.ButtonCloseAction");
        Assert.True(Until(() => IsOpen("TryLevelAgain")), "the try again window did not open");
        Tap("UITryLevelAgainWindow.ButtonCloseAction");
        Assert.True(Until(() => !Match3Loaded()), "the garden did not come back");

        // Giving up costs exactly one heart and leaves the quest at level 2.
        Assert.Equal(hearts - 1, GameController.Instance.GetHearts());
        Assert.Equal(2, QuestLevel().l);
        AssertTheLevelRanCleanly();
    }

    [Fact]
    public void J42_TheEditorsToolsAndGoalsMakeALevel_SavedUnderAnotherNumber_PlayedToItsEndAndAgain()
    {
        InTheEditor(list =>
        {
            // A tool picked by its button, then used on a slot: a stone, honey; a goal of ten cherries.
            Tap("Button.Press@Tools/Stone");
            // Slot names read Slot_<x>x<y>, matching the GetSlot(3, 3) checked after the reload.
            Tap("CreatorControlAssistant.DoAction Slot_3x3");
            Tap("Button.Press@Tools/Honey");
            Tap("CreatorControlAssistant.DoAction Slot_4x4");
            // A portal pair (a second tap turns the exit into an entrance), linked by the link tool.
            Match3Engine.Creator.CreatorFieldAssistant editor = Match3Engine.Creator.CreatorFieldAssistant.main;
            Tap("Button.Press@Tools/Portal");
            Tap("CreatorControlAssistant.DoAction Slot_1x1");
            Tap("CreatorControlAssistant.DoAction Slot_5x5");
            Tap("CreatorControlAssistant.DoAction Slot_5x5");
            Tap("Button.Press@Tools/PortalLink");
            // The link tool joins the first tapped portal to the second, so the portal on (1, 1)
            // gets a Connected portal.
            Tap("CreatorControlAssistant.DoAction Slot_1x1");
            Tap("CreatorControlAssistant.DoAction Slot_5x5");
            Assert.NotNull(editor.GetSlot(1, 1).GetComponentInChildren<Portal>().Connected);
            // Append adds to a field's current text, while the set_text calls further on replace
            // it, which changing an already filled value needs.
            Tap("TMP_InputField.Append@Goals/Goal1/Color 0");
            Tap("TMP_InputField.Append@Goals/Goal1/Count 10");
            Tap("TMP_InputField.Append@LevelNumber 1");
            Tap("UICreatorWindow.SaveLevel");
            // After this first save the editor's modal is confirmed; the later saves in these
            // tests are not followed by one.
            Tap("UICreatorWindow.DoModalAction");
            // Clearing and then fast-loading shows that the stone, honey, goal and portal label
            // come back from the saved file, not from the live board.
            Tap("UICreatorWindow.ClearLevel");
            Tap("UICreatorWindow.FastLoadLevel");
            Assert.IsType<Stone>(editor.GetSlot(3, 3).GetBlock());
            Assert.NotNull(editor.GetSlot(4, 4).GetHoney());
            Assert.Equal(10, editor.fieldData.goal1.count);
            Assert.Equal("-1", editor.GetSlot(5, 5).GetComponentInChildren<TMPro.TextMeshPro>().text);

            // Saved as level 2 with 20 moves: the list keeps both levels, each under its own name.
            Tap("TMP_InputField.set_text@LevelPanel/Moves 20");
            Tap("TMP_InputField.set_text@LevelNumber 2");
            Tap("UICreatorWindow.SaveLevel");
            // LevelLoaderXML reads back the list the editor just wrote; group 0 holds st001 from
            // the first save and st002 from this one.
            Match3Level.LevelBalance[] saved = new LevelLoaderXML(list).Load<Match3Level.LevelsBalance>().groups[0].levels;
            Assert.Equal(new[] { "st001", "st002" }, Array.ConvertAll(saved, l => l.levelId));
            // steps holds the move count taken from the Moves field.
            Assert.Equal(20, saved[1].steps);
            AssertTheLevelRanCleanly();

            // Played in the tester: the bot of its cheats plays it to its end; the editor comes back and plays it again.
            UnityEngine.Random.InitState(2);
            Tap("UICreatorWindow.PlayLevel");
            Assert.True(Until(Settled), "the tester did not start the level");
            // The tester plays the level with its 20 moves, as saved last.
            Assert.Equal(20, SessionAssistant.MovesCount);
            Assert.IsType<Stone>(FieldAssistant.main.GetSlot(3, 3).GetBlock());
            // Assert.Same shows that the link survived the save: the portal on (1, 1) and the
            // exit's Connected portal are one object.
            Assert.Same(FieldAssistant.main.GetSlot(1, 1).GetComponentInChildren<Portal>(), FieldAssistant.main.GetSlot(5, 5).GetComponentInChildren<Portal>().Connected);
            // The task is held here so it can still be read after the level ends and its logic is
            // cleared.
            CollectingTask task = ((CollectLevelLogic)SessionAssistant.logic).GetTask(0);
            Tap("Button.Press@Cheats/Bot/Play");
            // The end of the level shows as the logic being null and the field having no slots,
            // and the bot gets up to 60 seconds.
            Assert.True(Until(() => SessionAssistant.logic == null && FieldAssistant.main.allSlots.Count == 0, 60f), "the bot did not end the level");
            Assert.True(task.Collected >= task.Need, "the level ended before its goal was met");
            Tap("UICreatorWindow.ToCreator");
            Tap("UICreatorWindow.PlayLevel");
            Assert.True(Until(Settled), "the tester did not start the level again");
            // The tester does not create a GameController, even when the level is played a second
            // time.
            Assert.False(GameController.HasInstance);
            AssertTheLevelRanCleanly();
        }, "st001", "st002");
    }

    [Fact]
    public void J42_AChipToggledOffInTheEditorLeavesItsBoard_AndTheSavedLevelAgrees()
    {
        InTheEditor(list =>
        {
            Match3Engine.Creator.CreatorFieldAssistant editor = Match3Engine.Creator.CreatorFieldAssistant.main;
            // Green on two slots, then the green tool's second tap on the first takes its piece off at once.
            Tap("Button.Press@Tools/ChipG");
            Tap("CreatorControlAssistant.DoAction Slot_3x3");
            Tap("CreatorControlAssistant.DoAction Slot_4x3");
            Tap("CreatorControlAssistant.DoAction Slot_3x3");
            Assert.Null(editor.GetSlot(3, 3).GetComponentInChildren<Chip>());
            // The other slot keeps its green chip, which has colour id 1.
            Assert.Equal(1, ColourAt(4, 3));

            Tap("TMP_InputField.Append@LevelNumber 3");
            Tap("UICreatorWindow.SaveLevel");
            Tap("UICreatorWindow.DoModalAction");
            Tap("UICreatorWindow.ClearLevel");
            Tap("UICreatorWindow.FastLoadLevel");
            // After reloading from the file, 3x3 is empty (-1) and 4x3 is green, so the toggle
            // reached the saved level.
            Assert.Equal(new[] { -1, 1 }, new[] { ColourAt(3, 3), ColourAt(4, 3) });

            // A goal's fields emptied, as a level without that goal shows them, take the goal off the saved level.
            Tap("TMP_InputField.Append@Goals/Goal1/Color 0");
            Tap("TMP_InputField.Append@Goals/Goal1/Count 10");
            Tap("UICreatorWindow.SaveLevel");
            // Append cannot empty a field, so set_text with empty text clears the colour and the
            // count.
            Tap("TMP_InputField.set_text@Goals/Goal1/Color ");
            Tap("TMP_InputField.set_text@Goals/Goal1/Count ");
            Tap("UICreatorWindow.SaveLevel");
            Tap("UICreatorWindow.ClearLevel");
            Tap("UICreatorWindow.FastLoadLevel");
            // A null goal1 after the reload means the emptied fields removed the goal instead of
            // saving an empty one.
            Assert.Null(editor.fieldData.goal1);
            AssertTheLevelRanCleanly();
        }, "st003");
    }
}
