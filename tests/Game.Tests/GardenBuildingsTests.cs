// The garden's buildings as the host plays them on the shipped content: quests restore them step by step (J15), a
// timed step is sped up for coins (J14) and ends by the building's tap, a customizable building gets its skins bought
// and changed (J16).
using System;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Xunit;
using static GameContent;

[Collection("Engine")]
public class GardenBuildingsTests : IDisposable
{
    private readonly GameContent _content = GameContent.OfBuild();

    public void Dispose()
    {
        _content.Dispose();
    }

    [Fact]
    public void J15_QuestsRestoreTheBuildingsStepByStep_ATimedStepKeepsItsTimerOverARestart_RunsOut_AndTheSaveKeepsThem()
    {
        ToGarden();
        Building bench = Find("Bench");
        Assert.True(bench.IsDefaultState());
        Complete("L1_Q2_Bench");
        Assert.Equal(Building.State.Built, bench.CurrentState);
        Assert.Equal("bench_frame", ActiveSkin(bench));
        Complete("L1_Q2_BenchPaint");
        Tap("UICustomizeBuildingWindow.OnAcceptButtonClick");
        Assert.Equal(Building.State.Customizeable, bench.CurrentState);
        Assert.Equal("bench_wood", ActiveSkin(bench));

        Complete("L1_Q2_FountainPipes");
        Building fountain = Find("Fountain");
        Assert.Equal(Building.State.Building, fountain.CurrentState);
        Assert.Equal("fountain_pipes", ActiveSkin(fountain));
        int end = QuestSystem.Instance.GetQuestByName("L1_Q2_FountainPipes").GetEndTime();

        // A restart mid-build: the save keeps the timer, its icon shows the time left.
        _content.Restart();
        ToGarden();
        fountain = Find("Fountain");
        Quest pipes = QuestSystem.Instance.GetQuestByName("L1_Q2_FountainPipes");
        Assert.Equal(Building.State.Building, fountain.CurrentState);
        Assert.Same(pipes, fountain.Parent);
        Assert.Equal(end, pipes.GetEndTime());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<UIBuildingIconBuildingState>());
        // Its hour is up (as after time away): the timer ends by itself and the fountain waits for its tap, which
        // completes the group's next quest: its cutscene finishes the build.
        pipes.RestartTimer(DateTimeUtils.GetCurrentTime() - 1);
        Play(0.5f);
        Assert.Equal(Building.State.WaitingForButton, fountain.CurrentState);
        Tap("UIBuildingIconWaitingForButtonState.OnIconClick");
        Assert.Equal(Building.State.Built, fountain.CurrentState);
        Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("L1_Q2_FountainBuilt").Status);
        _content.AssertRanCleanly("UIBuildingIcon");

        _content.Restart();
        ToGarden();
        Assert.Equal(Building.State.Customizeable, Find("Bench").CurrentState);
        Assert.Equal("bench_wood", ActiveSkin(Find("Bench")));
        Assert.Equal(Building.State.Built, Find("Fountain").CurrentState);
    }

    [Fact]
    public void J14_ATimedBuildIsSpedUpFromItsIcon_ForCoinsByTimeLeft_AndWithoutThemTheBankOpens_ThenEndsByItsTap()
    {
        ToGarden();
        Complete("L1_Q2_Bench");
        Complete("L1_Q2_BenchPaint");
        Tap("UICustomizeBuildingWindow.OnAcceptButtonClick");
        Complete("L1_Q2_FountainPipes");
        GameController game = GameController.Instance;
        Assert.True(game.TrySubstractCurrency(game.GetCoins() - 20, SoftCurrencyType.Coins));
        Quest pipes = QuestSystem.Instance.GetQuestByName("L1_Q2_FountainPipes");
        Building fountain = Find("Fountain");
        Assert.InRange(pipes.GetRemainingTime(), 3600, 3610);

        // An hour or more left costs 30 (GameSettings): not with 20 coins; the bank opens and the timer goes on.
        Tap("UIBuildingIconBuildingState.OnIconClick");
        UISpeedUpPopup popup = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
        Assert.True(popup.IsWindowVisible());
        Assert.Equal("30", popup.skipPriceTextElement.text);
        Tap("UISpeedUpPopup.OnAcceptButtonClick");
        Assert.True(IsOpen("BankPopup"));
        Assert.Equal(20, game.GetCoins());
        Assert.True(pipes.TimerActive);
        Assert.Equal(Building.State.Building, fountain.CurrentState);
        Tap("UIBankPopup.CloseWindow");

        // With twenty minutes left it costs 15, and the build is done at once.
        pipes.RestartTimer(DateTimeUtils.GetCurrentTime() + 1200);
        Play(0.2f);
        Assert.Equal("15", popup.skipPriceTextElement.text);
        Tap("UISpeedUpPopup.OnAcceptButtonClick");
        Assert.Equal(5, game.GetCoins());
        Assert.False(pipes.TimerActive);
        Assert.Equal(Building.State.WaitingForButton, fountain.CurrentState);
        Assert.False(popup.IsWindowVisible());
        // The fountain's tap finishes the build.
        Tap("BuildingInteract.OnClick@Fountain touch");
        Assert.Equal(Building.State.Built, fountain.CurrentState);
        Assert.Equal("fountain_pipes", ActiveSkin(fountain));
    }

    [Fact]
    public void J16_APressOpensTheCustomizeWindow_ASkinIsRefusedWithoutCoins_BoughtAndChanged_AndTheSaveKeepsIt()
    {
        ToGarden();
        Complete("L1_Q2_Bench");
        Complete("L1_Q2_BenchPaint");
        // The quest's cutscene opens the window itself, for a free first pick.
        Assert.True(IsOpen("CustomizeBuilding"));
        Tap("UICustomizeBuildingWindow.OnAcceptButtonClick");
        GameController game = GameController.Instance;
        Building bench = Find("Bench");
        int coins = game.GetCoins();

        // Gold costs 500: the bank opens and the bench keeps its skin.
        Press("Bench");
        Assert.True(IsOpen("CustomizeBuilding"));
        Tap("UICustomizeBuildingWindow.SelectBuildingSkin 2");
        Assert.Equal("bench_gold", ActiveSkin(bench));
        Tap("UICustomizeBuildingWindow.OnAcceptButtonClick");
        Assert.True(IsOpen("BankPopup"));
        Assert.Equal(coins, game.GetCoins());
        Assert.Equal("bench_wood", ActiveSkin(bench));
        Tap("UIBankPopup.CloseWindow");

        // Stone costs 90; going back to the wood is free.
        Press("Bench");
        Tap("UICustomizeBuildingWindow.SelectBuildingSkin 1");
        Tap("UICustomizeBuildingWindow.OnAcceptButtonClick");
        Assert.Equal(coins - 90, game.GetCoins());
        Assert.Equal("bench_stone", ActiveSkin(bench));
        Press("Bench");
        Tap("UICustomizeBuildingWindow.SelectBuildingSkin 0");
        Tap("UICustomizeBuildingWindow.OnAcceptButtonClick");
        Assert.Equal(coins - 90, game.GetCoins());
        Assert.Equal("bench_wood", bench.CurrentSkin);

        _content.Restart();
        ToGarden();
        bench = Find("Bench");
        Assert.Equal("bench_wood", ActiveSkin(bench));
        Assert.True(bench.SkinOptions["bench_stone"].Purchased);
        Assert.False(bench.SkinOptions["bench_gold"].Purchased);
        Assert.Equal(coins - 90, GameController.Instance.GetCoins());
    }

    private static Building Find(string name)
    {
        return GameController.Instance.Locations.GetBuildingByName(name);
    }

    // The journal button, then the quest's complete button, then its cutscene.
    private static void Complete(string quest)
    {
        Tap("UIGameWindow.OpenJournal");
        Tap("UIQuestJournal.OnButtonComplete " + quest);
        Play(1f);
    }

    // A finger held on the building until the press counts (over 1.15 s), then lifted.
    private static void Press(string building)
    {
        Tap("BuildingInteract.OnPointerDown@" + building + " touch");
        Play(0.2f);
        Tap("BuildingInteract.OnPointerUp@" + building + " touch");
    }

    private static string ActiveSkin(Building building)
    {
        return building.Object.buildingSkins.Single(s => s.activeSelf).name;
    }
}
