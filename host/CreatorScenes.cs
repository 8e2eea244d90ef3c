using System;
using System.Text;
using Assets.Scripts.Core;
using Match3Engine;
using Match3Engine.Creator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The level editor's scene parts as its scene file holds them: a tool button for each kind of BaseCreatorAction (a tap
// picks the tool, then `CreatorControlAssistant.DoAction Slot_<x>x<y>` uses it on that slot), the goal panels and the
// level panel the window reads before a save and fills after a load, the confirmation modal, and the transporter lines'
// marks. The editor's start loads the settings bundle as the game's start does, for the tester's levels (tutorials).
public static class CreatorScenes
{
    public const string TransporterLinePrefab = "Match3/Creator/TransporterLine";

    public static void Register()
    {
        // The mark a transporter line lays over each of its cells: its colour and its step number (its slot and its
        // neighbours are the board's, set when it is laid). The link tool's first portal is the one it is given.
        UnityEngine.StandIn.Blanks.NeverBlank.UnionWith(new[] { typeof(Slot), typeof(Transporter), typeof(Portal) });
        Resources.RegisterPrefab(TransporterLinePrefab, () =>
        {
            GameObject mark = new GameObject("TransporterLine", typeof(SpriteRenderer), typeof(CreatorTransporterLine));
            new GameObject("Step", typeof(TextMeshPro)).transform.SetParent(mark.transform, false);
            return mark;
        });
    }

    public static void Build(GameObject creator, UICreatorWindow window)
    {
        // The board's pieces that wait for the session's changes (honey, ground, soil) read the session's state.
        creator.AddComponent<SessionAssistant>();
        TransporterLinesCore lines = creator.GetComponent<TransporterLinesCore>();
        lines.LineIds = new[] { 1, 2, 3, 4, 5, 6 };
        lines.LineIdSteps = new int[lines.LineIds.Length];
        lines.LineColors = new[] { new Color(1f, 0f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), new Color(1f, 1f, 0f), new Color(1f, 0f, 1f), new Color(0f, 1f, 1f) };
        lines.LightLineColors = Array.ConvertAll(lines.LineColors, c => Color.Lerp(c, Color.white, 0.5f));
        GameObject mark = Resources.Load<GameObject>(TransporterLinePrefab);
        lines.horLine = lines.vertLine = lines.horStartLRLine = lines.horStartRLLine = lines.horFinalLRLine = lines.horFinalRLLine = mark;
        lines.vertStartTBLine = lines.vertStartBTLine = lines.vertFinalTBLine = lines.vertFinalBTLine = mark;

        window.ModalDinamicText = Child<Text>(window.ModalWindow.transform, "Text");
        window.uiLevelPanel = Child<UILevelPanel>(window.transform, "LevelPanel");
        window.uiLevelPanel.energyField = Input(window.uiLevelPanel, "Energy", "");
        window.uiLevelPanel.movesField = Input(window.uiLevelPanel, "Moves", "");
        window.uiLevelPanel.timeField = Input(window.uiLevelPanel, "Time", "");
        BuildGoals(Child<RectTransform>(window.transform, "Goals"));
        BuildTools(Child<RectTransform>(window.transform, "Tools"));
        LoadSettingsBundle();
    }

    // The goals a level holds: three collect goals (a colour id and a count), the colours that fall and their weights,
    // jam, lizards and nuts.
    private static void BuildGoals(Transform goals)
    {
        UICollectorChipPanel.CollectTaskType[] tasks = { UICollectorChipPanel.CollectTaskType.First, UICollectorChipPanel.CollectTaskType.Second, UICollectorChipPanel.CollectTaskType.Third };
        for (int i = 0; i < tasks.Length; i++)
        {
            UICollectorChipPanel collect = Child<UICollectorChipPanel>(goals, "Goal" + (i + 1));
            collect.taskType = tasks[i];
            collect.colorInputField = Input(collect, "Color", "");
            collect.countInputField = Input(collect, "Count", "");
        }
        UIChipSetPanel chips = Child<UIChipSetPanel>(goals, "Chips");
        foreach (Match3Engine.Constants.ChipType color in new[] { Match3Engine.Constants.ChipType.Cherry, Match3Engine.Constants.ChipType.Apple, Match3Engine.Constants.ChipType.Bilberry, Match3Engine.Constants.ChipType.Lemon, Match3Engine.Constants.ChipType.Grape, Match3Engine.Constants.ChipType.Raspberry })
        {
            UIChipPanel chip = Child<UIChipPanel>(chips.transform, color.ToString());
            chip.colorType = color;
            chip.colorInputField = Input(chip, "Color", ((int)color).ToString());
            chip.probabilityInputField = Input(chip, "Probability", "0");
        }
        UICarryChipPanel jam = Child<UICarryChipPanel>(goals, "Jam");
        jam.changeInputField = Input(jam, "Chance", "");
        jam.maxInputField = Input(jam, "Max", "");
        jam.totalInputField = Input(jam, "Total", "");
        UILizardChipsPanel lizards = Child<UILizardChipsPanel>(goals, "Lizards");
        lizards.totalInputField = Input(lizards, "Total", "");
        lizards.bornMovesInputField = Input(lizards, "BornMoves", "");
        lizards.rebornMovesInputField = Input(lizards, "RebornMoves", "");
        lizards.maxInputField = Input(lizards, "Max", "");
        UITrashChipsPanel nuts = Child<UITrashChipsPanel>(goals, "Nuts");
        nuts.changeInputField = Input(nuts, "Chance", "");
        nuts.maxInputField = Input(nuts, "Max", "");
        nuts.levelInputField = Input(nuts, "Level", "");
    }

    // A button for each tool: chips of each colour, juice, caps and their moves, locks, ice, blocks, stones, generators,
    // collectors, flowerbeds, hidden elements, grass, ground, lizards, honey, portals, slots, transporters and their
    // lines, walls, water, lawnmowers, and the clearing tools.
    private static void BuildTools(Transform tools)
    {
        foreach (Match3Engine.Constants.SimpleChipType color in Enum.GetValues(typeof(Match3Engine.Constants.SimpleChipType)))
        {
            Tool<AddSimpleChipAction>(tools, "Chip" + color, t => { t.chipType = color; t.creatorActionType = CreatorActionType.Toggle; });
        }
        Tool<AddChipAction>(tools, "Juice", t => { t.chipType = Match3Engine.Constants.GsChipType.Juice; t.creatorActionType = CreatorActionType.Toggle; });
        Tool<AddChipAction>(tools, "Cap", t => { t.chipType = Match3Engine.Constants.GsChipType.Cap; t.creatorActionType = CreatorActionType.Toggle; });
        Tool<AddMovesCount>(tools, "CapMoves", null);
        Tool<AddLockAction>(tools, "Lock", t => t.creatorActionType = CreatorActionType.Toggle);
        Tool<AddShellAction>(tools, "Ice", t => t.creatorActionType = CreatorActionType.Toggle);
        Tool<BlockAction>(tools, "Block", null);
        Tool<BlockAction>(tools, "Stone", t => t.isStone = true);
        Tool<RemoveBlockAction>(tools, "RemoveBlock", null);
        Tool<BurnPointAction>(tools, "Generator", t => t.creatorActionType = CreatorActionType.Toggle);
        Tool<CollectorAction>(tools, "Collector", t => t.creatorActionType = CreatorActionType.Toggle);
        Tool<FlowerbedAction>(tools, "Flowerbed", t => t.chipType = Match3Engine.Constants.SimpleChipType.R);
        Tool<GnomeAction>(tools, "HiddenElement", null);
        Tool<RemoveGnomeAction>(tools, "RemoveHiddenElement", null);
        Tool<GrassAction>(tools, "Grass", null);
        Tool<GroundAction>(tools, "Ground", null);
        Tool<GroundDiamondAction>(tools, "GroundDiamond", null);
        Tool<LizardAction>(tools, "Lizard", t => t.creatorActionType = CreatorActionType.Toggle);
        Tool<OccupantAction>(tools, "Honey", null);
        Tool<PortalAction>(tools, "Portal", t => t.creatorActionType = CreatorActionType.Toggle);
        Tool<PortalConnections>(tools, "PortalLink", null);
        Tool<SlotAction>(tools, "Slot", t => t.creatorActionType = CreatorActionType.Toggle);
        Tool<TransporterAction>(tools, "Transporter", t => t.creatorActionType = CreatorActionType.Toggle);
        Tool<TransporterLine>(tools, "TransporterLine", t => t.LineId = 1);
        Tool<TransporterLineLocked>(tools, "TransporterLock", t => t.creatorActionType = CreatorActionType.Toggle);
        Tool<WallAction>(tools, "WallRight", t => { t.ThisWall = WallAction.WallSide.rightWall; t.creatorActionType = CreatorActionType.Toggle; });
        Tool<WallAction>(tools, "WallTop", t => { t.ThisWall = WallAction.WallSide.topWall; t.creatorActionType = CreatorActionType.Toggle; });
        Tool<WaterAction>(tools, "Water", t => t.creatorActionType = CreatorActionType.Toggle);
        Tool<AddLawnmowerAction>(tools, "Lawnmower", null);
        Tool<ClearSlotAction>(tools, "Clear", null);
    }

    // A tool's button: its picture (greyed while it is the chosen tool) and the tool, which picks itself when tapped.
    private static void Tool<T>(Transform tools, string name, Action<T> settings) where T : BaseCreatorAction
    {
        GameObject button = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
        button.transform.SetParent(tools, false);
        T tool = button.AddComponent<T>();
        if (settings != null)
        {
            settings(tool);
        }
    }

    private static TMP_InputField Input(Component panel, string name, string text)
    {
        TMP_InputField field = Child<TMP_InputField>(panel.transform, name);
        field.text = text;
        return field;
    }

    private static T Child<T>(Transform parent, string name) where T : Component
    {
        GameObject child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent, false);
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    // The editor's start: the settings bundle the tester's level reads (its settings and tutorials), loaded as the game's
    // start loads it: the server's bundle list (or the one kept from an earlier start), then the bundle.
    private static void LoadSettingsBundle()
    {
        if (AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
        {
            return;
        }
        AssetBundlesLoader.CreateInstance(true);
        string path = string.Format("{0}/{1}/{2}", "bundles/", ConstantsNetwork.GetBundleType(), ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
        Assets.Scripts.Server.Server.Instance.Request(path, (answer, error) =>
        {
            if (error == null ? StorageController.Instance.ProcessBundleList(Encoding.UTF8.GetBytes(answer)) : StorageController.Instance.ReadBundlesJson())
            {
                AssetBundlesLoader.Instance.LoadAssetBundle("settings");
            }

        });
    }
}
