/*
 * The garden's meta jobs as the game runs them after its start (host/Start with the server stand-in): quests, days and
 * chapters. Each test copies the build's Resources and Bundles into a folder of its own and writes the quest chain it
 * walks, then starts the garden.
 */
using System;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Shop;
using Training;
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

    private static void CompleteFromJournal(string quest)
    {
        Start.Input("UIGameWindow.OpenJournal");
        Assert.True(UIMainController.Instance.GetWindow("Journal").IsWindowVisible());
        Start.Input("UIQuestJournal.OnButtonComplete " + quest);
    }

    // ---- content ----

    private void WriteContent()
    {
        string settings = "Bundles/settings/Assets/SettingsBundles/";

        _content.Write(settings + "quests.xml",
            "<quests><animalareas><chapter id=\"training\" locationindex=\"0\"><day><animalarea id=\"Garden\"><quests>"
            + "<quest id=\"L1_Q1_Welcome\" title=\"Quest.L1_Q1_Welcome\" icon=\"quest_garden\" questsOnFinish=\"quest_1\" duration=\"0\" onfinish=\"\" autostart=\"true\" maxLevel=\"0\" />"
            + "<quest id=\"quest_1\" title=\"Quest.quest_1\" icon=\"quest_garden\" questsOnFinish=\"L1_Q3_Fountain\" duration=\"0\" onfinish=\"\" autostart=\"false\" maxLevel=\"0\" />"
            + "<quest id=\"L1_Q3_Fountain\" title=\"Quest.L1_Q3_Fountain\" icon=\"quest_garden\" questsOnFinish=\"NEXTDAY,L1_Q4_Pond\" duration=\"0\" onfinish=\"\" autostart=\"false\" maxLevel=\"0\" />"
            // The dog training's levels: a quest group of their own that no quest leads to.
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
    }

    private static string LevelGroup(string key)
    {
        return "<LevelGroup type=\"Additional\" key=\"" + key + "\"><LevelData>"
            + "<level file=\"lvl_0001\" steps=\"10\" coins=\"20\"><levelRewards /></level>"
            + "<level file=\"lvl_0002\" steps=\"2\" coins=\"20\"><levelRewards /></level></LevelData></LevelGroup>";
    }
}
