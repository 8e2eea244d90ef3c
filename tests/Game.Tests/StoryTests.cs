/*
 * The story side of the garden as the game runs it after its start (host/Start with the server stand-in): the quests'
 * cutscenes and dialogues (J29), the garden tutorials (J30), the debug and cheat panels (J44). Each test has its own
 * copy of the build's content (GameContent) and starts the garden.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("Engine")]
public class StoryTests : IDisposable
{
    private readonly GameContent _content = GameContent.OfBuild();

    public void Dispose()
    {
        _content.Dispose();
    }

    // ---- J29 cutscenes and dialogues ----

    // The first start finishes the autostart quest L1_Q1_Welcome, whose onfinish cutscene (ActionsScriptableObjects/Welcome)
    // shows the gardener's line in the dialogue window, hides it and ends the cutscene; a pause after the line lasts until
    // the skip button.
    [Fact]
    public void J29_TheWelcomeQuestsCutsceneShowsItsDialogueUntilSkipped()
    {
        // Here the line waits for the player: a long pause before the text is hidden.
        string welcome = Path.Combine(_content.ResourcesFolder, "Cutscenes", "Welcome");
        File.WriteAllText(Path.Combine(welcome, "Pause.json"), "{\"$type\":\"Assets.Scripts.Cutscene.PauseNode\",\"Duration\":30}");
        File.WriteAllText(Path.Combine(welcome, "Stage1.json"), "{\"$type\":\"Assets.Scripts.Cutscene.ActionStageNode\",\"enable\":true,"
            + "\"action\":[\"Cutscenes/Welcome/ShowText\",\"Cutscenes/Welcome/Pause\",\"Cutscenes/Welcome/HideText\",\"Cutscenes/Welcome/HideCutScene\"]}");
        GameContent.EnterGarden();
        UICharacterDialogueWindow dialogue = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
        const string line = "Welcome! This old garden needs a caring hand.";
        Assert.True(Start.PlayUntil(() => dialogue.IsDialoguePanelShown && ((TextMeshProUGUI)dialogue.dialogueTextElement).text == line, 20f),
            "the welcome dialogue was not shown");
        Start.Play(3f);
        Assert.True(dialogue.IsDialoguePanelShown, "the dialogue did not wait for the player");

        dialogue.OnSkipButtonClick();
        Start.Play(0.3f);
        Assert.False(dialogue.IsDialoguePanelShown, "the skipped dialogue was not hidden");
        Assert.True(Start.PlayUntil(() => dialogue.CurrentState == UIBaseWindow.WindowState.Closed, 5f), "the cutscene did not end");
        Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("L1_Q1_Welcome").Status);
        Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("quest_1").Status);
    }

    // ---- J30 garden tutorials ----

    // Winning the first level of L1_Q2_Hedges unlocks the dynamite (BoosterSettings: autoReward at the quest's second
    // level): its popup, then back in the garden the tutorial GameFUESettings schedules for that level, kept done in
    // FUEData; the next level's task window then shows the booster's tutorial and unlocks it for good.
    [Fact]
    public void J30_AWonLevelSchedulesGardenTutorials_ShownInTheGameFUEWindow_AndKeptDone()
    {
        GameContent.ToGarden();
        GameContent.Tap("UIGameWindow.OpenJournal");
        GameContent.Tap("UIQuestJournal.OnButtonComplete L1_Q2_Bench");
        GameContent.Play(1f);
        GameContent.Tap("UIGameWindow.OpenJournal");
        GameContent.Tap("UIQuestJournal.OnButtonComplete L1_Q2_Hedges");
        GameContent.Tap("UIMatch3TaskWindow.StartLevel");
        Assert.True(GameContent.Until(() => GameContent.Match3Loaded() && GameContent.Settled()), "the level did not start");
        UnityEngine.Random.InitState(1);
        GameContent.Swipe(2, 1, Side.Bottom);
        GameContent.Until(() => SessionAssistant.logic.IsComplete || GameContent.Settled());
        if (!SessionAssistant.logic.IsComplete)
        {
            GameContent.Swipe(6, 1, Side.Bottom);
        }
        Assert.True(GameContent.Until(() => GameContent.IsOpen("LevelComplete")), "the level was not won");
        GameContent.Tap("UILevelCompleteWindow.ButtonLocationAction");
        GameContent.Tap("UIBoosterUnlockedWindow.OnContinueButtonClick");
        Assert.True(GameContent.Until(() => !GameContent.Match3Loaded() && GameContent.IsOpen("GameFUE")), "the garden's tutorial was not shown");
        GameController game = GameController.Instance;
        Assert.True(StorageController.Instance.data.fueData.IsFueCompleted("journal_areas"));
        Assert.True(game.FUE.IsFUEScheduled("unlock_booster_dynamite"));
        GameContent.Tap("UIGameFUEWindow.CloseWindow");

        GameContent.Tap("UIGameWindow.OnStartMatch3ButtonClick L1_Q2_Hedges");
        Assert.True(GameContent.IsOpen("GameFUE"), "the booster's tutorial was not shown");
        Assert.NotNull(GameObject.Find("unlock_booster_dynamite(Clone)"));
        Assert.True(StorageController.Instance.data.fueData.IsBoosterUnlocked(BoosterType.Dynamite));
        Assert.False(game.FUE.IsFUEScheduled("unlock_booster_dynamite"));
    }

    // ---- J44 debug and cheat panels ----

    // The test panel's "go to quest" finishes every quest up to the one picked (their levels passed), and the cheat
    // menu's coins field adds coins; the save made when the game is sent to the background keeps both for the next start.
    [Fact]
    public void J44_TheCheatPanelsJumpToAQuestAndAddCoins_AndTheSaveKeepsIt()
    {
        GameController game = GameContent.EnterGarden();
        GameObject panels = new GameObject("DebugPanels");
        TestFunctionality test = panels.AddComponent<TestFunctionality>();
        UIChangeLevelMenu menu = panels.AddComponent<UIChangeLevelMenu>();
        Blanks.Fill(panels);
        Start.Play(0.2f);
        test.match3Key.value = test.match3Key.options.FindIndex(o => o.text == "quest_1");
        test.GoToQuest();
        int coins = game.GetCoins() + 250;
        menu.coinsInput.text = "250";
        menu.AddCoins();
        Assert.Equal(coins, game.GetCoins());
        Assert.Equal(string.Empty, menu.coinsInput.text);
        Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("quest_1").Status);
        Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("L1_Q3_Fountain").Status);
        Runner.SendApplicationPause(true);
        Start.Play(1f);

        _content.Restart();
        game = GameContent.EnterGarden();
        Assert.Equal(coins, game.GetCoins());
        Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("quest_1").Status);
        Assert.Equal(3, game.GetMatch3Level("quest_1", Match3Type.Additional));
    }
}
