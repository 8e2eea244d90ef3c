/*
 * The garden's meta jobs as the host plays them on the shipped content (host/Start with the server stand-in): quests,
 * days and chapters, from the journal.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Match3Engine;
using Xunit;
using static GameContent;

[Collection("Engine")]
public class GardenMetaTests : IDisposable
{
    private readonly GameContent _content = GameContent.OfBuild();

    public void Dispose()
    {
        _content.Dispose();
    }

    // ---- J13 quests, days and chapters ----

    // The shipped chain: quest_1's two levels (the first won by its swipes, the second by the tester's cheat), the
    // fountain's quest, the day's last, once the test panel has done the day's others, to the next day, the pond's (its
    // cutscene's reward popups closed) to the park chapter, then the cap.
    [Fact]
    public void J13_QuestsAreCompletedFromTheJournal_TheNextOnesOpen_TheDayAndChapterMoveOn_UpToTheCap()
    {
        _content.Server.QaFlag = true;
        EnterGarden();
        QuestSystem quests = QuestSystem.Instance;
        Quest quest1 = quests.GetQuestByName("quest_1");

        // A quest whose levels are not all won opens its next level instead of completing.
        CompleteFromJournal("quest_1");
        Assert.True(IsOpen("TasksForLevel"));
        Assert.Equal("quest_1", LevelLoadController.QuestId);
        Assert.Equal("lvl_0001", LevelLoadController.LevelFileName);
        WinLevel(WinTheFirstLevel);
        Assert.Equal(Quest.State.Available, quest1.Status);
        CompleteFromJournal("quest_1");
        Assert.Equal("lvl_0002", LevelLoadController.LevelFileName);
        Assert.Equal(Quest.State.Available, quest1.Status);
        Assert.Equal(1, quests.GetCurrentChapter().CurrentDayId);
        WinLevel(() => Tap("Button.Press@Cheats/FinishWinLevel"));
        Assert.Equal(Quest.State.Complete, quest1.Status);
        Assert.Contains(Saved().quests, q => q.Name == "quest_1" && q.s == Quest.State.Complete);
        Assert.Equal(Quest.State.Locked, quests.GetQuestByName("L1_Q3_Fountain").Status);
        TestFunctionality panel = UnityEngine.Object.FindObjectOfType<TestFunctionality>();
        Tap("Dropdown.set_value@TestFunctionality/Quest " + panel.match3Key.options.FindIndex(o => o.text == "L1_Q2_Hedges"));
        Tap("TestFunctionality.GoToQuest");
        Assert.Equal(1, quests.GetCurrentChapter().CurrentDayId);
        Assert.Equal(Quest.State.Available, quests.GetQuestByName("L1_Q3_Fountain").Status);

        CompleteFromJournal("L1_Q3_Fountain");
        Assert.Equal(2, quests.GetCurrentChapter().CurrentDayId);
        Assert.Equal(2, Saved().currentDay);
        Assert.Equal(Quest.State.Available, quests.GetQuestByName("L1_Q4_Pond").Status);
        CompleteFromJournal("L1_Q4_Pond");
        Tap("UIDayCompletedRewardPopup.CloseWindow");
        Tap("UIChapterCompletedRewardPopup.CloseWindow");
        Assert.Equal("park", quests.CurrentChaperId);
        Assert.Equal("park", Saved().currentChapter);

        // The last quest of the content is the cap: its popup opens and the quest stays open.
        CompleteFromJournal("L2_Q5_NewFaces");
        Assert.True(IsOpen("MaxMatch3LevelPopup"));
        Assert.Equal(Quest.State.Available, quests.GetQuestByName("L2_Q5_NewFaces").Status);

        _content.Restart();
        EnterGarden();
        Assert.Equal("park", QuestSystem.Instance.CurrentChaperId);
        Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("L1_Q4_Pond").Status);
        Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("L2_Q5_NewFaces").Status);
    }

    private static void CompleteFromJournal(string quest)
    {
        Tap("UIGameWindow.OpenJournal");
        Assert.True(IsOpen("Journal"));
        Tap("UIQuestJournal.OnButtonComplete " + quest);
    }

    // The task window's play button, the moves, then the level's window back to the garden.
    private static void WinLevel(Action moves)
    {
        Tap("UIMatch3TaskWindow.StartLevel");
        Assert.True(Until(() => Match3Loaded() && Settled()), "the level did not start");
        moves();
        Assert.True(Until(() => IsOpen("LevelComplete")), "the level was not won");
        Tap("UILevelCompleteWindow.ButtonLocationAction");
        Assert.True(Until(() => !Match3Loaded() && InGarden()), "the garden did not come back");
    }

    private static QuestData Saved()
    {
        return StorageController.Instance.data.questData;
    }
}
