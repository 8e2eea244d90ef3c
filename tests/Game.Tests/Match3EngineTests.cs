// Match-3 engine rules on small fields built in the test, played through FieldAssistant (the field),
// SessionAssistant (matching, shuffle), AnimationAssistant (swaps) and the input visitor, with the
// stand-in's player loop. The level logic is a plain LevelLogic that keeps its moves without a HUD.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Core.InputModule.Handlers;
using Match3Engine;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Shares the Engine collection so these boards never run alongside the other engine tests, which
/// use the same static mains such as FieldAssistant.main and SessionAssistant.main.
/// </summary>
[Collection("Engine")]
public class Match3EngineTests : IDisposable
{
    /// <summary>
    /// Level logic that keeps its moves in a plain field starting at 20.
    /// SessionAssistant.MovesCount can then be read and lowered without a HUD.
    /// </summary>
    private class TestLevelLogic : LevelLogic
    {
        private int _moves = 20;

        public override int MovesCount
        {
            get { return _moves; }
            set { _moves = value; }
        }

        /// <summary>
        /// Energy from cleared chips is taken and dropped, so no energy goal or HUD is touched.
        /// </summary>
        public override void CollectEnergy(int energy, ChipBehaviour chipBeh = null)
        {
        }
    }

    // Colours the board starts with; refills use other colours, so they never line up with these.
    private static readonly int[] RefillColours = { 8, 9, 10, 11, 12 };

    /// <summary>
    /// Collects the errors logged during a test. AssertNoErrors fails on the first of them.
    /// </summary>
    private readonly GameContent _content = new GameContent();

    public Match3EngineTests()
    {
        // xUnit builds a new instance for every test, so Unity's random is seeded to 1 before each
        // test and every test gets the same refills.
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        _content.Dispose();
    }

    // rows[y][x], y = 0 is the bottom row; -1 is a cell without slot, -2 a box of level 2; edit changes the
    // cell (x, y).
    private void StartLevel(int[][] rows, Action<int, int, Match3Level.CellData> edit = null)
    {
        // The scene object stays inactive while the assistants are added and the blanks are
        // filled. Their Awake methods therefore run only on activation, with all of them present.
        GameObject scene = new GameObject("Match3");
        scene.SetActive(false);
        // Two AudioSource components are added before AudioAssistant.
        scene.AddComponent<AudioSource>();
        scene.AddComponent<AudioSource>();
        scene.AddComponent<AudioAssistant>();
        scene.AddComponent<ContentAssistant>();
        scene.AddComponent<FieldAssistant>();
        scene.AddComponent<AnimationAssistant>();
        scene.AddComponent<ControlAssistant>();
        scene.AddComponent<SessionAssistant>();
        Blanks.Fill(scene);
        scene.SetActive(true);

        // The HUD with its shuffle popup, the only part of it the board shows here; its own
        // frame updates (the HUD art) stay off.
        GameObject hudObject = new GameObject("HUD");
        hudObject.SetActive(false);
        HUDController hud = hudObject.AddComponent<HUDController>();
        hud.enabled = false;
        hud.ShufflePopup = new GameObject("ShufflePopup");
        hud.ShufflePopup.SetActive(false);
        hudObject.SetActive(true);

        // The width comes from the first row, so every row must be as long as the first one.
        int height = rows.Length;
        int width = rows[0].Length;
        Match3Level.FieldData data = LevelData(rows, edit);
        // The chip set is emptied and filled with only the refill colours, each added with 100 and
        // 0. These are the same colours LevelData puts in the level's fruits.
        ChipSet.Clear();
        foreach (int colour in RefillColours)
        {
            ChipSet.AddChip(colour, 100, 0);
        }

        // The field is built from the level data, and one frame lets its new chips and blocks
        // start before the session is set up.
        FieldAssistant.main.CreateField(new Field(width, height), data);
        Runner.Frame();

        SessionAssistant session = SessionAssistant.main;
        // The logic is added only after the field exists, and waiting gets one entry per column.
        SessionAssistant.logic = scene.AddComponent<TestLevelLogic>();
        session.waiting = new int[width];
        session.isPlaying = true;
        // The private coroutines that look for matches and for shuffles are started through
        // reflection, with isPlaying already true.
        StartRoutine("FindingSolutionsRoutine");
        StartRoutine("ShuffleRoutine");
        Runner.Frame();
    }

    private static Match3Level.FieldData LevelData(int[][] rows, Action<int, int, Match3Level.CellData> edit)
    {
        int height = rows.Length;
        Match3Level.FieldData data = new Match3Level.FieldData();
        data.lines = new Match3Level.LineData[height];
        for (int row = 0; row < height; row++)
        {
            int[] cells = rows[height - 1 - row];
            data.lines[row] = new Match3Level.LineData();
            data.lines[row].cells = new Match3Level.CellData[cells.Length];
            for (int x = 0; x < cells.Length; x++)
            {
                Match3Level.CellData cell = new Match3Level.CellData();
                // A -1 only clears exists. It still falls to the else branch, so its fruit is -1.
                cell.exists = cells[x] != -1;
                // A -2 cell gets a box of level 2 and keeps its default fruit.
                if (cells[x] == -2)
                {
                    cell.boxLevel = 2;
                    cell.oldBlockFull = Match3Level.LevelData.BOX_EMPTY;
                }
                else
                {
                    cell.fruit = cells[x];
                }
                if (edit != null)
                {
                    // edit runs after the cell's defaults are set, so it can override fruit or
                    // boxLevel as well as add new data.
                    edit(x, height - 1 - row, cell);
                }
                data.lines[row].cells[x] = cell;
            }
        }
        // The level's fruits are the refill colours, each with probability 100.
        data.fruits = new Match3Level.Fruit[RefillColours.Length];
        for (int i = 0; i < RefillColours.Length; i++)
        {
            data.fruits[i] = new Match3Level.Fruit { num = RefillColours[i], probability = 100 };
        }
        return data;
    }

    private static void StartRoutine(string name)
    {
        // Looks the coroutine up among SessionAssistant's non-public instance methods and calls it
        // with no arguments to get its enumerator.
        MethodInfo method = typeof(SessionAssistant).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);
        SessionAssistant.main.StartCoroutine((IEnumerator)method.Invoke(SessionAssistant.main, null));
    }

    private static Chip ChipAt(int x, int y)
    {
        return FieldAssistant.main.GetSlot(x, y).GetChip();
    }

    /// <summary>
    /// A board is settled only when the session says it can finish and every slot without a block
    /// holds a chip. That chip must not be moving and must sit exactly on its slot's position.
    /// Slots with a block are skipped, since a block's slot holds no chip.
    /// </summary>
    private static bool Settled()
    {
        if (!SessionAssistant.main.CanIFinish())
        {
            return false;
        }
        foreach (Slot slot in FieldAssistant.main.allSlots)
        {
            Chip chip = slot.GetChip();
            if (slot.GetBlock() == null && (chip == null || chip.move || chip.transform.position != slot.transform.position))
            {
                return false;
            }
        }
        return true;
    }

    private void Settle()
    {
        // Half a second first lets the swap begin, so a board still at rest before anything moved
        // does not count as settled.
        Runner.Run(0.5f);
        AssertNoErrors();
        bool settled = Runner.RunUntil(Settled, 20f);
        AssertNoErrors();
        Assert.True(settled, "the board did not settle: " + Describe());
        // A second half second and a second wait catch a cascade that starts after the board
        // looked still once.
        Runner.Run(0.5f);
        Assert.True(Runner.RunUntil(Settled, 20f), "the board did not settle: " + Describe());
    }

    /// <summary>
    /// Lists the session's flags and each slot as (x,y)=id. A moving chip is marked m, one being
    /// destroyed d, one off its slot's position p, and an empty slot shows -.
    /// </summary>
    private static string Describe()
    {
        SessionAssistant session = SessionAssistant.main;
        string text = "animate " + session.animate + ", matching " + session.matching + ", gravity " + session.gravity
            + ", processing " + session.processing + ";";
        foreach (Slot slot in FieldAssistant.main.allSlots)
        {
            Chip chip = slot.GetChip();
            text += " (" + slot.x + "," + slot.y + ")=" + (chip == null ? "-" : chip.id + (chip.move ? "m" : "") + (chip.destroing ? "d" : "")
                + (chip.transform.position != slot.transform.position ? "p" : ""));
        }
        return text;
    }

    private void AssertNoErrors()
    {
        // Only the first error goes into the message; the count alone decides the result.
        Assert.True(_content.Errors.Count == 0, _content.Errors.Count == 0 ? string.Empty : _content.Errors[0].ToString());
    }

    private static readonly int[][] Board =
    {
        new[] { 0, 0, 1, 2, 3 },
        new[] { 2, 3, 0, 3, 1 },
        new[] { 1, 2, 3, 0, 2 },
        new[] { 3, 1, 2, 1, 0 },
        new[] { 2, 0, 1, 3, 2 },
    };

    [Fact]
    public void SwapMakingLineOfThreeClearsItAndTheColumnsFallAndRefill()
    {
        StartLevel(Board);
        // a, b and moved make up the line. back is the chip at (2, 0) that the swap sends up to
        // (2, 1).
        Chip a = ChipAt(0, 0), b = ChipAt(1, 0), moved = ChipAt(2, 1), back = ChipAt(2, 0);
        Chip aboveA = ChipAt(0, 1), aboveB = ChipAt(1, 1);
        int moves = SessionAssistant.MovesCount;

        AnimationAssistant.main.SwapChipTo(moved, Side.Bottom);
        Settle();

        // Unity's == reports a destroyed object as null, so the three cleared chips compare equal
        // to null.
        Assert.True(a == null && b == null && moved == null, "the line of three was not cleared");
        // Each of the three columns drops by one. The chips at (0, 1) and (1, 1) fall to y = 0,
        // and back falls from (2, 1) to where it began.
        Assert.Same(aboveA, ChipAt(0, 0));
        Assert.Same(aboveB, ChipAt(1, 0));
        Assert.Same(back, ChipAt(2, 0));
        foreach (Slot slot in FieldAssistant.main.allSlots)
        {
            Assert.NotNull(slot.GetChip());
        }
        // The matching swap costs exactly one move.
        Assert.Equal(moves - 1, SessionAssistant.MovesCount);
        AssertNoErrors();
    }

    [Fact]
    public void SwapMakingNoMatchIsUndone()
    {
        StartLevel(Board);
        // Swapping the 2 at (3, 0) with the 3 at (4, 0) gives the row 0, 0, 1, 3, 2 and no line in
        // columns 3 or 4, so nothing matches.
        Chip left = ChipAt(3, 0), right = ChipAt(4, 0);
        int moves = SessionAssistant.MovesCount;

        AnimationAssistant.main.SwapChipTo(left, Side.Right);
        Settle();

        Assert.Same(left, ChipAt(3, 0));
        Assert.Same(right, ChipAt(4, 0));
        Assert.Equal(FieldAssistant.main.GetSlot(3, 0).transform.position, left.transform.position);
        // Both chips are back in their slots and positions, and the undone swap costs no move.
        Assert.Equal(moves, SessionAssistant.MovesCount);
        AssertNoErrors();
    }

    [Theory]
    [InlineData(4, 0)]
    [InlineData(5, 1)]
    public void LineOfFourOrFiveMakesABomb(int length, int radius)
    {
        // With length 4 the bottom row becomes 0, 0, 0, 0, 3 after the swap, a line of four that
        // gives radius 0. With length 5 it becomes five 0s, which gives radius 1.
        int[][] board =
        {
            length == 4 ? new[] { 0, 0, 1, 0, 3 } : new[] { 0, 0, 1, 0, 0 },
            new[] { 2, 3, 0, 3, 1 },
            new[] { 1, 2, 3, 0, 2 },
            new[] { 3, 1, 2, 1, 0 },
            new[] { 2, 0, 1, 3, 2 },
        };
        StartLevel(board);

        AnimationAssistant.main.SwapChipTo(ChipAt(2, 1), Side.Bottom);
        Settle();

        // The bomb appears at (2, 0), where the swapped chip landed. It takes the colour 0 of its
        // line and is the only bomb in the field's cache.
        Bomb bomb = ChipAt(2, 0).GetComponent<Bomb>();
        Assert.NotNull(bomb);
        Assert.Equal(radius, bomb.Radius);
        Assert.Equal(0, bomb.GetChip().id);
        Assert.Equal(1, FieldAssistant.main.GetCachedItemsCount(typeof(Bomb)));
        AssertNoErrors();
    }

    [Fact]
    public void LShapeMakesABombOfFive()
    {
        int[][] board =
        {
            new[] { 0, 0, 1, 0, 3 },
            new[] { 2, 3, 0, 3, 1 },
            new[] { 1, 2, 0, 1, 2 },
            new[] { 3, 1, 2, 2, 0 },
            new[] { 2, 0, 1, 3, 2 },
        };
        // The 0 at (3, 0) swapped left lands on the corner of 0s at y = 0 (x = 0..2) and x = 2
        // (y = 0..2).
        StartLevel(board);

        AnimationAssistant.main.SwapChipTo(ChipAt(3, 0), Side.Left);
        Settle();

        Bomb bomb = ChipAt(2, 0).GetComponent<Bomb>();
        Assert.NotNull(bomb);
        Assert.Equal(1, bomb.Radius);
        AssertNoErrors();
    }

    [Fact]
    public void SquareMakesARocket()
    {
        int[][] board =
        {
            new[] { 0, 0, 1, 2, 3 },
            new[] { 0, 3, 0, 3, 1 },
            new[] { 1, 2, 3, 0, 2 },
            new[] { 3, 1, 2, 1, 0 },
            new[] { 2, 0, 1, 3, 2 },
        };
        // The 0 at (2, 1) swapped left closes the square (0, 0)-(1, 1).
        StartLevel(board);

        AnimationAssistant.main.SwapChipTo(ChipAt(2, 1), Side.Left);
        Settle();

        List<SwapRocket> rockets = new List<SwapRocket>();
        foreach (Slot slot in FieldAssistant.main.allSlots)
        {
            SwapRocket found = slot.GetChip() as SwapRocket;
            if (found != null)
            {
                // Every rocket found must sit inside the square (0, 0)-(1, 1), and Assert.Single
                // then requires exactly one.
                Assert.True(slot.x <= 1 && slot.y <= 1, "the rocket is not on the square");
                rockets.Add(found);
            }
        }
        Assert.Single(rockets);
        SwapRocket rocket = rockets[0];
        Assert.Equal(0, rocket.id);
        Assert.Equal(3, rocket.GetComponent<CubeBooster>().CountDestroyChip);
        AssertNoErrors();
    }

    [Fact]
    public void RainbowSwappedWithAChipClearsItsColour()
    {
        StartLevel(Board);
        Slot slot = FieldAssistant.main.GetSlot(2, 2);
        // The chip at (2, 2), a 3, is hidden and a rainbow is put in its slot.
        slot.GetChip().HideChip();
        Chip rainbow = FieldAssistant.main.GetNewRainbow(2, 2, slot.transform.position);
        Runner.Frame();
        List<Chip> colour = new List<Chip>();
        foreach (Slot s in FieldAssistant.main.allSlots)
        {
            Chip chip = s.GetChip();
            if (chip != rainbow && chip.id == 2)
            {
                colour.Add(chip);
            }
        }
        // The seven chips of colour 2 are at (3, 0), (0, 1), (1, 2), (4, 2), (2, 3), (0, 4) and
        // (4, 4). The rainbow swaps up with the one at (2, 3).
        Assert.Equal(7, colour.Count);

        AnimationAssistant.main.SwapChipTo(rainbow, Side.Top);
        Settle();

        // The rainbow and all seven chips must be gone, and the refills must fill every slot.
        Assert.True(rainbow == null, "the rainbow is still there");
        foreach (Chip chip in colour)
        {
            Assert.True(chip == null, "a chip of the rainbow's colour survived");
        }
        foreach (Slot s in FieldAssistant.main.allSlots)
        {
            Assert.NotNull(s.GetChip());
        }
        AssertNoErrors();
    }

    [Fact]
    public void BombClearsItsExplosionMap()
    {
        StartLevel(Board);
        // Adds a bomb power-up of type 0 at (2, 2) and gives it a frame to start.
        Chip bombChip = FieldAssistant.main.AddPowerup(2, 2, 0);
        Runner.Frame();
        Bomb bomb = bombChip.GetComponent<Bomb>();
        // Explosion map 0 has 9 along its first dimension. The test takes the 3 by 3 block around
        // (2, 2) as the hit area.
        int[,] map = Match3Engine.Constants.GetExplosionMap(0);
        Assert.Equal(9, map.GetLength(0));

        List<Chip> inside = new List<Chip>();
        List<Chip> outside = new List<Chip>();
        List<string> outsideNames = new List<string>();
        foreach (Slot slot in FieldAssistant.main.allSlots)
        {
            bool hit = Mathf.Abs(slot.x - 2) <= 1 && Mathf.Abs(slot.y - 2) <= 1;
            (hit ? inside : outside).Add(slot.GetChip());
            if (!hit)
            {
                outsideNames.Add("(" + slot.x + "," + slot.y + ")=" + slot.GetChip().id);
            }
        }

        // Fires the bomb through the input visitor's double-click handler.
        DefaultHandlerVisitor.GetInstance().OnBombDoubleClick(bomb);
        // The blast is over when the bomb and every chip in its map are gone; the chips around
        // are untouched then (what falls and refills afterwards may match on its own).
        Assert.True(Runner.RunUntil(() => bomb == null && inside.TrueForAll(chip => chip == null), 5f), "the blast did not clear its map");
        // At the moment the map is cleared, every chip outside the 3 by 3 block must still exist.
        // The names give each such chip's place and colour for the message.
        for (int i = 0; i < outside.Count; i++)
        {
            Assert.True(outside[i] != null, "a chip outside the explosion map was destroyed: " + outsideNames[i]);
        }
        // After the blast the board must settle full again.
        Settle();
        foreach (Slot slot in FieldAssistant.main.allSlots)
        {
            Assert.NotNull(slot.GetChip());
        }
        AssertNoErrors();
    }

    [Fact]
    public void BlockTakesItsHitsAndBreaks()
    {
        // (0, 0) holds a box of level 2 and no chip. The 1 at (2, 1) swapped up makes 0, 0, 0 at
        // (0..2, 1), just above the box.
        int[][] board =
        {
            new[] { -2, 1, 2, 3 },
            new[] { 0, 0, 1, 2 },
            new[] { 3, 2, 0, 1 },
        };
        StartLevel(board);
        Slot blockSlot = FieldAssistant.main.GetSlot(0, 0);
        Block block = blockSlot.GetBlock();
        Assert.NotNull(block);
        Assert.Null(blockSlot.GetChip());

        // A line of three beside the block hits it once.
        AnimationAssistant.main.SwapChipTo(ChipAt(2, 1), Side.Top);
        Settle();
        Assert.True(block != null, "the block broke after one hit");
        // One hit lowers the block from level 2 to 1, both on the block and in field.blocks, and
        // its slot still holds no chip.
        Assert.Equal(1, block.level);
        Assert.Equal(1, FieldAssistant.main.field.blocks[0, 0]);
        Assert.Null(blockSlot.GetChip());

        // A blast in a later event breaks it; the chips above fall into its slot.
        SessionAssistant.EventCount++;
        // The blast on the block's own slot takes its last level, and a chip falls into the freed
        // slot.
        blockSlot.ProcessExplode();
        Settle();
        Assert.True(block == null, "the block did not break");
        Assert.Equal(0, FieldAssistant.main.field.blocks[0, 0]);
        Assert.NotNull(blockSlot.GetChip());
        AssertNoErrors();
    }

    [Fact]
    public void NoMovesLeftTriggersTheShuffle()
    {
        // A 3 by 3 board on which no swap makes a line, as the count of 0 below confirms.
        int[][] board =
        {
            new[] { 0, 5, 4 },
            new[] { 3, 1, 0 },
            new[] { 0, 2, 5 },
        };
        StartLevel(board);
        // FindMoves is private. movesLeft counts only the moves it returns that carry a solution.
        MethodInfo findMoves = typeof(SessionAssistant).GetMethod("FindMoves", BindingFlags.Instance | BindingFlags.NonPublic);
        Func<int> movesLeft = () =>
        {
            int count = 0;
            foreach (SessionAssistant.Move move in (IList)findMoves.Invoke(SessionAssistant.main, null))
            {
                if (move != null && move.solution != null)
                {
                    count++;
                }
            }
            return count;
        };
        Assert.Equal(0, movesLeft());
        // Every chip on the board before the shuffle, so the test can check afterwards that each
        // one still has a slot.
        List<Chip> chips = new List<Chip>();
        foreach (Slot slot in FieldAssistant.main.allSlots)
        {
            chips.Add(slot.GetChip());
        }

        SessionAssistant.EventCount++;
        Runner.Run(1f);
        // After a second of play, waits up to 30 seconds until the session is playing again and
        // the board has settled.
        bool ended = Runner.RunUntil(() => SessionAssistant.main.isPlaying && Settled(), 30f);
        AssertNoErrors();
        Assert.True(ended, "the shuffle did not end: playing " + SessionAssistant.main.isPlaying + ", moves " + movesLeft() + "; " + Describe());

        // The shuffle must leave at least one move, keep every old chip on a slot, and leave no
        // slot already matching.
        Assert.True(movesLeft() > 0, "the shuffle left no move");
        foreach (Chip chip in chips)
        {
            Assert.True(chip != null && chip.parentSlot != null, "the shuffle lost a chip");
        }
        foreach (SlotForChip slot in FieldAssistant.main.allSlotsForChip)
        {
            Assert.Null(slot.MatchAnaliz());
        }
        AssertNoErrors();
    }

    // Each piece a level cell can name, built in its cell with the cell's data.
    private static readonly Action<int, int, Match3Level.CellData> Pieces = (x, y, cell) =>
    {
        // (0, 3) becomes a colour bottle with capacity 5 and target colours "1,2". The test reads
        // this back as target 1 and a count of 2 colours.
        if (y == 3 && x == 0)
        {
            cell.bottleCapacity = 5;
            cell.bottleTargetColors = "1,2";
        }
        else if (y == 3 && x < 3)
        {
            // (1, 3) gets the Bottle chip type and (2, 3) a Berry, with box level x + 1: 2 for the
            // bottle, 3 for the bush.
            cell.fruit = x == 1 ? (int)Match3Engine.Constants.ChipType.Bottle : (int)Match3Engine.Constants.ChipType.Berry;
            cell.boxLevel = x + 1;
        }
        else if (y == 3 && x == 3)
        {
            // (3, 3) gets a 2 by 2 block of level 2. It covers (3, 3), (4, 3), (3, 2) and (4, 2),
            // and none of these cells holds a chip.
            cell.width = 2;
            cell.height = 2;
            cell.boxLevel = 2;
        }
        else if (y == 1 && x == 0)
        {
            // (0, 1) becomes a drill facing right, with count 4 and target colour 2.
            cell.fruit = (int)Match3Engine.Constants.ChipType.Drill;
            cell.lawnmowerDirection = (int)MoveDirection.Right;
            cell.lawnmowerBottleCount = 4;
            cell.lawnmowerTargetColor = 2;
        }
        else if (y == 1 && x == 1)
        {
            // (1, 1) becomes a riddle box with spawn count 2 and a single weighted item entry.
            cell.riddleBoxSpawnCount = 2;
            cell.riddleBoxItems = new[] { new Match3Level.RiddleBoxItems { itemId = 22, weight = 1f } };
        }
        else if (y == 1 && x == 2)
        {
            // (2, 1) becomes a coloured item whose chip id is the first colour listed, 3, and its
            // slot is locked.
            cell.coloredItemTargetColors = "3,1";
        }
    };

    /// <summary>
    /// With y = 0 the first row, the cells that Pieces leaves alone keep their colours. For
    /// example, (2, 2) stays 2.
    /// </summary>
    private static readonly int[][] PiecesBoard =
    {
        new[] { 1, 2, 0, 2, 0 },
        new[] { 0, 0, 0, 0, 1 },
        new[] { 0, 1, 2, 0, 0 },
        new[] { 0, 0, 0, 0, 0 },
    };

    [Fact]
    public void CellsNamingEachPieceBuildItWithItsData()
    {
        Start.Setup(); // the host's blank art for the builder's sprite sheets (Resources/Match3/*Resource)
        StartLevel(PiecesBoard, Pieces);
        FieldAssistant fa = FieldAssistant.main;

        ColorBottle colorBottle = (ColorBottle)fa.GetSlot(0, 3).GetBlock();
        // Capacity, target colour and count of colours are compared together as floats.
        Assert.Equal(new[] { 5f, 1f, 2f }, new[] { colorBottle.Capacity, colorBottle.TargetColor, colorBottle.GetColorCounts() });
        Assert.Equal(2, ((Bottle)fa.GetSlot(1, 3).GetBlock()).level);
        Assert.Equal(3, ((BerriesBush)fa.GetSlot(2, 3).GetBlock()).level);
        MultiBlock multi = (MultiBlock)fa.GetSlot(3, 3).GetBlock();
        foreach (Vector2 cell in new[] { new Vector2(3, 3), new Vector2(4, 3), new Vector2(3, 2), new Vector2(4, 2) })
        {
            Assert.Same(multi, fa.GetSlot((int)cell.x, (int)cell.y).GetBlock());
            Assert.Equal(2, fa.field.blocks[(int)cell.x, (int)cell.y]);
            Assert.Null(fa.GetSlot((int)cell.x, (int)cell.y).GetChip());
        }
        BidirectionalDrill drill = (BidirectionalDrill)fa.GetSlot(0, 1).GetBlock();
        Assert.Equal(new[] { (int)MoveDirection.Right, 4, 2 }, new[] { (int)drill.viewDirection, drill.activateCount, drill.targetColor });
        Assert.IsType<RiddleBox>(ChipAt(1, 1));
        Assert.True(ChipAt(1, 1).lockGravity && ChipAt(1, 1).lockSwap);
        ColoredItem item = (ColoredItem)ChipAt(2, 1);
        Assert.Equal(3, item.id);
        Assert.True(fa.GetSlot(2, 1).locked);
        Assert.Equal(2, ChipAt(2, 2).id);
        AssertNoErrors();
    }

    [Fact]
    public void TransportersPassTheirChipsAlongTheirLineOnAMove()
    {
        // Line 1 runs down column 4 from (4, 2); its last cell hands its chip back to the first.
        StartLevel(Board, (x, y, cell) =>
        {
            if (x == 4 && y < 3)
            {
                cell.streamNum = 1;
                cell.streamLenght = 3 - y;
            }
        });
        // The swap clears (0..2, 0), away from column 4, and a move alone drives the line. Each
        // chip goes one step down, and the bottom one goes back to (4, 2).
        Chip top = ChipAt(4, 2), middle = ChipAt(4, 1), bottom = ChipAt(4, 0);

        AnimationAssistant.main.SwapChipTo(ChipAt(2, 1), Side.Bottom);
        Settle();

        Assert.Same(top, ChipAt(4, 1));
        Assert.Same(middle, ChipAt(4, 0));
        Assert.Same(bottom, ChipAt(4, 2));
        AssertNoErrors();
    }

    [Fact]
    public void TheCreatorBuildsTheLevelItLoads()
    {
        // The editor's level st902.xml in the streaming assets, beside the balance list it reads first.
        string level = Path.Combine(Application.streamingAssetsPath, "st902.xml");
        // With y = 0 the first row, this layout puts a box at (1, 1) and a Bottle at (2, 2), and
        // leaves no slot at (3, 2).
        int[][] rows =
        {
            new[] { 1, 0, 2, 1 },
            new[] { 2, -2, 1, 0 },
            new[] { 0, 1, (int)Match3Engine.Constants.ChipType.Bottle, -1 },
        };
        Match3Level.FieldData data = LevelData(rows, (x, y, cell) =>
        {
            // The right border of (0, 0) reappears as wallsV[0, 0]. The stream cells are (3, 0)
            // with length 1 and (3, 1) with length 2.
            cell.borderRight = x == 0 && y == 0;
            cell.streamNum = x == 3 && y < 2 ? 1 : 0;
            cell.streamLenght = cell.streamNum * (y + 1);
            cell.streamCel = true;
        });
        // Writes a LevelData holding only this field data to st902.xml. The finally block deletes
        // the file even when an assertion fails.
        new LevelLoaderXML(new MemoryStream()).Save(new Match3Level.LevelData { levelData = data }, level);
        try
        {
            // The editor's scene as the host builds it (its board, window and transporter line marks).
            Start.Setup();
            Start.Load("Match3SceneCreator");
            Runner.Frame();
            Match3Engine.Creator.CreatorFieldAssistant editor = Match3Engine.Creator.CreatorFieldAssistant.main;

            // 902 is the number in the file name written above.
            editor.LoadLevel(902);
            Runner.Frame();

            Assert.Equal(new[] { 4, 3 }, new[] { editor.field.width, editor.field.height });
            Assert.False(editor.field.slots[3, 2]);
            Assert.Equal(new[] { 1, 0, 2, 1 }, new[] { ChipAt(0, 0).id, ChipAt(1, 0).id, ChipAt(2, 0).id, ChipAt(3, 0).id });
            Assert.Equal(2, editor.GetSlot(1, 1).GetBlock().level);
            Assert.IsType<Bottle>(editor.GetSlot(2, 2).GetBlock());
            Assert.True(editor.field.wallsV[0, 0]);
            Transporter first = editor.GetSlot(3, 0).GetComponentInChildren<Transporter>();
            Transporter second = editor.GetSlot(3, 1).GetComponentInChildren<Transporter>();
            // The two cells form a single line. The first is its main cell, and each one points to
            // the other as next.
            Assert.True(first.Main && first.Next == second && second.Next == first, "the transporter line is not linked");
            Assert.Equal(2, editor.GetSlot(3, 1).GetComponentInChildren<CreatorTransporterLine>().LineStep);
            AssertNoErrors();
        }
        finally
        {
            File.Delete(level);
        }
    }

}
