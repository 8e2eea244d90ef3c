/*
 * The garden's meta jobs as the game runs them after its start (host/Start with the server stand-in): quests, days and
 * chapters, quest timers and their speed-up, restoring buildings and customizing them. Each test copies the build's
 * Resources and Bundles into a folder of its own and adds the content these jobs need (a second day and chapter, a
 * Gazebo restored in steps, a Bench with skins to choose from), then starts the garden.
 */
using System;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static GameContent;

[Collection("Engine")]
public class GardenMetaTests : IDisposable
{
    private readonly GameContent _content = GameContent.OfBuild();

    public GardenMetaTests()
    {
        WriteContent();
    }

    public void Dispose()
    {
        _content.Dispose();
    }

    // ---- J13 quests, days and chapters ----

    [Fact]
    public void J13_QuestsAreCompletedFromTheJournal_TheNextOnesOpen_TheDayAndChapterMoveOn_UpToTheCap()
    {
        EnterGarden();
        QuestSystem quests = QuestSystem.Instance;
        CompleteFromJournal("quest_1");
        Assert.Equal(Quest.State.Complete, quests.GetQuestByName("quest_1").Status);
        Assert.Contains(StorageController.Instance.data.questData.quests, q => q.Name == "quest_1" && q.s == Quest.State.Complete);
        Assert.Equal(Quest.State.Available, quests.GetQuestByName("L1_Q3_Fountain").Status);

        CompleteFromJournal("L1_Q3_Fountain");
        Assert.Equal(2, quests.GetCurrentChapter().CurrentDayId);
        CompleteFromJournal("L1_Q4_Pond");
        Assert.Equal("park", quests.CurrentChaperId);
        Assert.Equal("park", StorageController.Instance.data.questData.currentChapter);

        // The last quest of the content is the cap: its popup opens and the quest stays open.
        CompleteFromJournal("L2_Q5_NewFaces");
        Assert.True(UIMainController.Instance.GetWindow("MaxMatch3LevelPopup").IsWindowVisible());
        Assert.Equal(Quest.State.Available, quests.GetQuestByName("L2_Q5_NewFaces").Status);

        _content.Restart();
        EnterGarden();
        Assert.Equal("park", QuestSystem.Instance.CurrentChaperId);
        Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("L1_Q4_Pond").Status);
        Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("L2_Q5_NewFaces").Status);
    }

    [Fact]
    public void AQuestWhoseLevelsAreNotWonStartsItsLevelFromTheJournalInsteadOfCompleting()
    {
        EnterGarden();
        CompleteFromJournal("dog_agility");
        Assert.True(UIMainController.Instance.GetWindow("TasksForLevel").IsWindowVisible());
        Assert.Equal("dog_agility", Match3Engine.LevelLoadController.QuestId);
        Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("dog_agility").Status);
        Assert.Equal(1, QuestSystem.Instance.GetCurrentChapter().CurrentDayId);
    }

    // ---- J14 quest timers and speed-up ----

    [Fact]
    public void J14_ATimedBuildIsSpedUpForCoinsFromItsPopup()
    {
        GameController game = EnterGarden();
        int coins = game.GetCoins();
        Quest quest = QuestSystem.Instance.GetQuestByName("quest_1");
        Building gazebo = game.Locations.GetBuildingByName("Gazebo");
        StartTimedBuild(quest, gazebo);
        Assert.Equal(Building.State.Building, gazebo.CurrentState);
        Assert.True(quest.TimerActive);
        Assert.InRange(quest.GetRemainingTime(), 7190, 7200);

        gazebo.OnBuildingClick();
        UISpeedUpPopup popup = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
        Assert.True(popup.IsWindowVisible());
        Start.Play(1f);
        Assert.Equal("30", popup.skipPriceTextElement.text);

        popup.OnAcceptButtonClick();
        Start.Play(1f);

        Assert.Equal(coins - 30, game.GetCoins());
        Assert.False(quest.TimerActive);
        Assert.Equal(0, quest.Duration);
        Assert.Equal(Building.State.WaitingForButton, gazebo.CurrentState);
        Assert.False(popup.IsWindowVisible());
        Assert.Equal(Quest.State.Available, quest.Status);
    }

    [Fact]
    public void SkippingCostsByTimeLeft_AndWithoutTheCoinsTheBankOpensAndTheTimerRuns()
    {
        GameController game = EnterGarden();
        Quest quest = QuestSystem.Instance.GetQuestByName("quest_1");
        Building gazebo = game.Locations.GetBuildingByName("Gazebo");
        StartTimedBuild(quest, gazebo);

        // GameSettings: 3600 s or more left costs 30, 600 s or more 15, less 5.
        Assert.Equal(30, quest.GetSkipPrice());
        quest.RestartTimer(DateTimeUtils.GetCurrentTime() + 1200);
        Assert.Equal(15, quest.GetSkipPrice());
        quest.RestartTimer(DateTimeUtils.GetCurrentTime() + 100);
        Assert.Equal(5, quest.GetSkipPrice());
        quest.RestartTimer(DateTimeUtils.GetCurrentTime() + 7200);

        Assert.True(game.TrySubstractCurrency(game.GetCoins() - 29, SoftCurrencyType.Coins));
        UISpeedUpPopup popup = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
        popup.OpenPopup(x => { }, quest);
        popup.OnAcceptButtonClick();
        Start.Play(1f);

        Assert.Equal(29, game.GetCoins());
        Assert.True(quest.TimerActive);
        Assert.Equal(Building.State.Building, gazebo.CurrentState);
        Assert.True(UIMainController.Instance.GetWindow("BankPopup").IsWindowVisible());
        Assert.True(popup.IsWindowVisible());

        // A timer that has run out (as after time away) leaves the building waiting for its tap.
        quest.RestartTimer(DateTimeUtils.GetCurrentTime() - 10);
        Assert.Equal(0, quest.GetRemainingTime());
        quest.Update();
        Assert.Equal(Building.State.WaitingForButton, gazebo.CurrentState);
        Assert.False(quest.TimerActive);
        Assert.Equal(29, game.GetCoins());
    }

    // ---- J15 restore buildings ----

    [Fact]
    public void J15_ABuildingIsRestoredStepByStep_ItsFinishedQuestCompletesOnATap_AndTheSaveKeepsIt()
    {
        GameController game = EnterGarden();
        Building gazebo = game.Locations.GetBuildingByName("Gazebo");
        Assert.True(gazebo.IsDefaultState());

        game.Locations.ProgressBuilding("Gazebo", "gazebo_frame");
        Assert.Equal(Building.State.Built, gazebo.CurrentState);
        Assert.Equal("gazebo_frame", gazebo.CurrentSkin);
        // A final (customization) skin is not a restoration step.
        game.Locations.ProgressBuilding("Gazebo", "gazebo_final");
        Assert.Equal("gazebo_frame", gazebo.CurrentSkin);

        // A timed step that has finished waits for the player's tap on the building, which completes its quest.
        Quest quest = QuestSystem.Instance.GetQuestByName("quest_1");
        StartTimedBuild(quest, gazebo);
        quest.RestartTimer(DateTimeUtils.GetCurrentTime() - 1);
        quest.Update();
        Assert.Equal(Building.State.WaitingForButton, gazebo.CurrentState);
        gazebo.OnBuildingClick();
        Start.Play(1f);
        Assert.Equal(Quest.State.Complete, quest.Status);
        Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("L1_Q3_Fountain").Status);

        game.Locations.ProgressBuilding("Gazebo", "gazebo_roof");
        Start.Play(1f);
        BuildingData.SBuilding saved = StorageController.Instance.data.buildingData.buildings.Single(b => b.Name == "Gazebo");
        Assert.Equal("gazebo_roof", saved.CurrentSkin);
        Assert.Equal(Building.State.Built, saved.State);

        _content.Restart();
        game = EnterGarden();
        gazebo = game.Locations.GetBuildingByName("Gazebo");
        Assert.Equal(Building.State.Built, gazebo.CurrentState);
        Assert.Equal("gazebo_roof", gazebo.CurrentSkin);
        Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("quest_1").Status);
    }

    // ---- J16 customize buildings ----

    [Fact]
    public void J16_ASkinIsBoughtFromTheCustomizeWindowAndKeptAfterARestart()
    {
        GameController game = EnterGardenAgain();
        int coins = game.GetCoins();
        Building bench = game.Locations.GetBuildingByName("Bench");
        BuildingGameObject benchObject = PlaceBench(game);
        // On this second start, finished quest L1_Q1_Welcome has made the Bench customizable in its first final skin.
        Assert.Equal(Building.State.Customizeable, bench.CurrentState);
        Assert.Equal("bench_wood", bench.CurrentSkin);
        Assert.True(ActiveSkin(benchObject) == "bench_wood");

        UICustomizeBuildingWindow window = CustomizeWindow();
        benchObject.OnBuildingPress(null);
        Assert.True(window.IsWindowVisible());
        // The marble skin is locked (sold in the shop), so the list is wood, stone, gold.
        window.SelectBuildingSkin(1);
        Assert.Equal("bench_stone", ActiveSkin(benchObject));
        Assert.Equal("bench_wood", bench.CurrentSkin);
        window.OnAcceptButtonClick();
        Start.Play(1f);

        Assert.False(window.IsWindowVisible());
        Assert.Equal(coins - 40, game.GetCoins());
        Assert.Equal("bench_stone", bench.CurrentSkin);
        Assert.True(bench.SkinOptions["bench_stone"].Purchased);

        _content.Restart();
        game = EnterGarden();
        bench = game.Locations.GetBuildingByName("Bench");
        Assert.Equal(Building.State.Customizeable, bench.CurrentState);
        Assert.Equal("bench_stone", bench.CurrentSkin);
        Assert.True(bench.SkinOptions["bench_stone"].Purchased);
        Assert.False(bench.SkinOptions["bench_gold"].Purchased);
        Assert.Equal(coins - 40, game.GetCoins());
    }

    [Fact]
    public void ASkinIsPaidOnce_WithoutTheCoinsTheBankOpens_AndDecliningPutsTheSkinBack()
    {
        GameController game = EnterGardenAgain();
        int coins = game.GetCoins();
        Building bench = game.Locations.GetBuildingByName("Bench");
        BuildingGameObject benchObject = PlaceBench(game);
        UICustomizeBuildingWindow window = CustomizeWindow();

        // Gold costs 500: no sale, the bank opens, the bench keeps its skin.
        bench.StartBuildingCustomize();
        window.SelectBuildingSkin(2);
        Assert.Equal("bench_gold", ActiveSkin(benchObject));
        window.OnAcceptButtonClick();
        Start.Play(1f);
        Assert.True(UIMainController.Instance.GetWindow("BankPopup").IsWindowVisible());
        Assert.Equal(coins, game.GetCoins());
        Assert.Equal("bench_wood", bench.CurrentSkin);
        Assert.Equal("bench_wood", ActiveSkin(benchObject));
        Assert.False(bench.SkinOptions["bench_gold"].Purchased);
        UIMainController.Instance.GetWindow("BankPopup").CloseWindow();

        // Stone is bought, then the free wood taken back, then stone again: paid only the first time.
        bench.StartBuildingCustomize();
        window.SelectBuildingSkin(1);
        window.OnAcceptButtonClick();
        Start.Play(1f);
        bench.StartBuildingCustomize();
        window.SelectBuildingSkin(0);
        window.OnAcceptButtonClick();
        Start.Play(1f);
        Assert.Equal("bench_wood", bench.CurrentSkin);
        bench.StartBuildingCustomize();
        window.SelectBuildingSkin(1);
        window.OnAcceptButtonClick();
        Start.Play(1f);
        Assert.Equal("bench_stone", bench.CurrentSkin);
        Assert.Equal(coins - 40, game.GetCoins());

        // Declining a preview puts the building's own skin back.
        bench.StartBuildingCustomize();
        window.SelectBuildingSkin(0);
        Assert.Equal("bench_wood", ActiveSkin(benchObject));
        window.OnDeclineButtonClick();
        Start.Play(1f);
        Assert.Equal("bench_stone", ActiveSkin(benchObject));
        Assert.Equal("bench_stone", bench.CurrentSkin);

        // A building that is not customizable opens no window.
        Building gazebo = game.Locations.GetBuildingByName("Gazebo");
        gazebo.StartBuildingCustomize();
        Assert.False(window.IsWindowVisible());
    }

    // ---- the garden ----

    // The second start: the first one finished quest L1_Q1_Welcome, and this one's save repair makes the buildings that
    // quest lists (QuestsDatabase) customizable.
    private GameController EnterGardenAgain()
    {
        EnterGarden();
        StorageController.Instance.SaveAll();
        Start.Play(1f);
        _content.Restart();
        return EnterGarden();
    }

    // The journal button, then the quest's complete button in the journal.
    private static void CompleteFromJournal(string quest)
    {
        Start.Input("UIGameWindow.OpenJournal");
        Assert.True(UIMainController.Instance.GetWindow("Journal").IsWindowVisible());
        Start.Input("UIQuestJournal.OnButtonComplete " + quest);
    }

    // What the quest's building action (ActionBuildingBuild) does for a quest with a duration.
    private static void StartTimedBuild(Quest quest, Building building)
    {
        quest.TimedBuilding = building.buildingName;
        quest.StartTimer();
        building.ChangeProgressSkin("gazebo_frame");
    }

    // The Bench as the location's scene holds it: one child per skin, linked when the location's assets are in.
    private static BuildingGameObject PlaceBench(GameController game)
    {
        GameObject go = new GameObject("Bench");
        BuildingGameObject bench = go.AddComponent<BuildingGameObject>();
        bench.buildingName = "Bench";
        bench.buildingSkins = new[] { "bench_broken", "bench_wood", "bench_stone", "bench_gold", "bench_marble" }
            .Select(n =>
            {
                GameObject skin = new GameObject(n);
                skin.transform.SetParent(go.transform, false);
                return skin;
            }).ToArray();
        bench.buildingCraftStages = new GameObject[0];
        bench.goTransitions = new GameObject[0];
        bench.iconAttachPoint = new GameObject("Icon").transform;
        bench.iconAttachPoint.SetParent(go.transform, false);
        Runner.Frame();
        game.Locations.LinkBuildings();
        return bench;
    }

    // The customize window; its hint plays the "showhint" tween its prefab holds.
    private static UICustomizeBuildingWindow CustomizeWindow()
    {
        UICustomizeBuildingWindow window = UIMainController.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
        if (window.hintElement.GetComponent<DG.Tweening.DOTweenAnimation>() == null)
        {
            DG.Tweening.DOTweenAnimation hint = window.hintElement.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>();
            hint.id = "showhint";
            hint.autoPlay = false;
            hint.duration = 0.3f;
        }
        return window;
    }

    private static string ActiveSkin(BuildingGameObject building)
    {
        return building.buildingSkins.Single(s => s.activeSelf).name;
    }

    // ---- content ----

    private void WriteContent()
    {
        string settings = "Bundles/settings/Assets/SettingsBundles/";

        _content.Write(settings + "quests.xml",
            "<quests><animalareas><chapter id=\"training\" locationindex=\"0\"><day><animalarea id=\"Garden\"><quests>"
            + "<quest id=\"L1_Q1_Welcome\" title=\"Quest.L1_Q1_Welcome\" icon=\"quest_garden\" questsOnFinish=\"quest_1\" duration=\"0\" onfinish=\"\" autostart=\"true\" maxLevel=\"0\" />"
            + "<quest id=\"quest_1\" title=\"Quest.quest_1\" icon=\"quest_garden\" questsOnFinish=\"L1_Q3_Fountain\" duration=\"7200\" onfinish=\"\" autostart=\"false\" maxLevel=\"0\" />"
            + "<quest id=\"L1_Q3_Fountain\" title=\"Quest.L1_Q3_Fountain\" icon=\"quest_garden\" questsOnFinish=\"NEXTDAY,L1_Q4_Pond\" duration=\"0\" onfinish=\"\" autostart=\"false\" maxLevel=\"0\" />"
            // A quest played by its levels: a quest group of its own that no quest leads to.
            + "<quest id=\"dog_agility\" title=\"Quest.dog_agility\" icon=\"quest_garden\" questsOnFinish=\"\" duration=\"0\" onfinish=\"\" autostart=\"false\" maxLevel=\"2\" />"
            + "</quests></animalarea></day><day><animalarea id=\"Pond\"><quests>"
            + "<quest id=\"L1_Q4_Pond\" title=\"Quest.L1_Q4_Pond\" icon=\"quest_garden\" questsOnFinish=\"NEXTDAY,L2_Q5_NewFaces\" duration=\"0\" onfinish=\"\" autostart=\"false\" maxLevel=\"0\" />"
            + "</quests></animalarea></day></chapter><chapter id=\"park\" locationindex=\"0\"><day><animalarea id=\"Park\"><quests>"
            + "<quest id=\"L2_Q5_NewFaces\" title=\"Quest.L2_Q5_NewFaces\" icon=\"quest_garden\" questsOnFinish=\"\" duration=\"0\" onfinish=\"\" autostart=\"false\" maxLevel=\"0\" />"
            + "</quests></animalarea></day></chapter></animalareas></quests>");
        _content.Write(settings + "Levels/Match3Levels.xml",
            "<root><LevelGroupData>" + LevelGroup("quest_1") + LevelGroup("dog_agility") + "</LevelGroupData></root>");
        _content.Write(settings + "Levels/ABTestScheme.xml",
            "<root><LevelGroups><LevelGroup type=\"Additional\" key=\"quest_1\"><ABGroups /></LevelGroup>"
            + "<LevelGroup type=\"Additional\" key=\"dog_agility\"><ABGroups /></LevelGroup></LevelGroups></root>");

        _content.Write(settings + "BuildingsSettings.asset",
            "{\"$type\":\"BuildingSettingsSpace.BuildingsSettings\",\"building\":["
            + BuildingJson("Fountain", StepJson("fountain_broken", 0, 0, 2), StepJson("fountain_restored", 2, 0, 1)) + ","
            + BuildingJson("Gazebo", StepJson("gazebo_ruin", 0, 0, 1), StepJson("gazebo_frame", 1, 0, 1), StepJson("gazebo_roof", 1, 0, 1),
                StepJson("gazebo_final", 2, 0, 1)) + ","
            + BuildingJson("Bench", StepJson("bench_broken", 0, 0, 1), StepJson("bench_wood", 2, 0, 1), StepJson("bench_stone", 2, 40, 1),
                StepJson("bench_gold", 2, 500, 1), StepJson("bench_marble", 2, 0, 0))
            + "]}");

        _content.Write(settings + "QuestsDatabase.asset",
            "{\"$type\":\"Assets.Scripts.Quests.QuestsDatabase\",\"quests\":["
            + "{\"id\":\"L1_Q1_Welcome\",\"buildings\":[{\"name\":\"Bench\",\"progressSkin\":\"\"}]}"
            + "]}");

    }

    private static string LevelGroup(string key)
    {
        return "<LevelGroup type=\"Additional\" key=\"" + key + "\"><LevelData>"
            + "<level file=\"lvl_0001\" steps=\"10\" coins=\"20\"><levelRewards /></level>"
            + "<level file=\"lvl_0002\" steps=\"2\" coins=\"20\"><levelRewards /></level></LevelData></LevelGroup>";
    }

    private static string BuildingJson(string name, params string[] steps)
    {
        return "{\"name\":\"" + name + "\",\"steps\":[" + string.Join(",", steps) + "]}";
    }

    private static string StepJson(string name, int stepType, int price, int status)
    {
        return "{\"name\":\"" + name + "\",\"backofficeId\":1,\"stepType\":" + stepType + ",\"status\":" + status
            + ",\"customizationData\":{\"price\":" + price + ",\"sprite\":\"\"}}";
    }
}
