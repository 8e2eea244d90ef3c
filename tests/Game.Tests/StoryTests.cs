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
using UnityEngine.UI;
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
    // brings the gardener in, walking to his point while his line shows in the dialogue window; the line waits for the
    // player's accept, then the cutscene ends and the gardener's own idle walks him on.
    [Fact]
    public void J29_TheWelcomeCutsceneBringsTheGardenerInAndItsLineWaitsForThePlayer()
    {
        GameContent.PressStart();
        Assert.True(Start.PlayUntil(() => GameContent.IsOpen("CharacterDialogue"), 30f), "the welcome dialogue was not shown");
        UICharacterDialogueWindow dialogue = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
        Assert.Equal("Welcome! This old garden needs a caring hand.", ((TextMeshProUGUI)dialogue.dialogueTextElement).text);
        CharacterSystem.BaseCharacter gardener = GameController.Instance.GetCharacterByName("Gardener");
        Assert.True(gardener.MovementController.IsMoving, "the gardener did not come in");
        GameContent.Play(5f);
        Assert.True(dialogue.IsDialoguePanelShown, "the dialogue did not wait for the player");
        // From his place off the waypoints (-4, 0, 0) to MainPoint1 (or the free waypoint nearest to it).
        Assert.False(gardener.MovementController.IsMoving, "the gardener did not arrive");
        Assert.Equal("MainPoint1", gardener.MovementController.GetLastTargetPointName());
        Assert.InRange(Vector3.Distance(new Vector3(-4f, 0f, 0f), gardener.GetPosition()), 3.85f, 10f);

        GameContent.Tap("UICharacterDialogueWindow.AcceptButtonClick");
        Assert.True(GameContent.Until(() => !GameContent.IsOpen("CharacterDialogue"), 5f), "the cutscene did not end");
        Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("L1_Q1_Welcome").Status);
        Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("quest_1").Status);
        Assert.True(GameContent.Until(() => gardener.MovementController.GetLastTargetPointName() != "MainPoint1", 10f), "the gardener's idle did not start");
        _content.AssertRanCleanly("Cutscene.", "MainCharacterAI", "MovementController", "UICharacterDialogueWindow", "UIBubble");
    }

    // ---- J30 garden tutorials ----

    // Winning the first level of L1_Q2_Hedges unlocks the dynamite (BoosterSettings: autoReward at the quest's second
    // level): its popup, then back in the garden the tutorial GameFUESettings schedules for that level, kept done in
    // FUEData, walked over the journal; the next level's task window then shows the booster's tutorial and unlocks it for
    // good.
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
        GameContent.WinTheFirstLevel();
        GameContent.Tap("UILevelCompleteWindow.ButtonLocationAction");
        GameContent.Tap("UIBoosterUnlockedWindow.OnContinueButtonClick");
        Assert.True(GameContent.Until(() => !GameContent.Match3Loaded() && GameContent.IsOpen("GameFUE")), "the garden's tutorial was not shown");
        GameController game = GameController.Instance;
        Assert.True(StorageController.Instance.data.fueData.IsFueCompleted("journal_areas"));
        Assert.True(game.FUE.IsFUEScheduled("unlock_booster_dynamite"));
        // Its four stages over the journal, which the back button leaves open until the last one.
        GameContent.Tap("UIFUEObjectAnimalAreas.OnJournalButtonClick");
        Assert.True(GameContent.IsOpen("Journal") && GameContent.IsOpen("GameFUE"), "the tutorial did not stay over the journal");
        UIMainController.Instance.CloseAllWindowByEscape();
        Assert.True(GameContent.IsOpen("Journal"));
        GameContent.Tap("UIFUEObjectAnimalAreas.OnAnimalAreaTabClick");
        GameContent.Tap("UIFUEObjectAnimalAreas.OnChoiseAreaClick");
        Assert.True(UnityEngine.Object.FindObjectOfType<UIFUEObjectAnimalAreas>().stages[3].stageElements.activeSelf);
        GameContent.Tap("UIFUEObjectAnimalAreas.OnStartQuestButtonClick");
        Assert.False(GameContent.IsOpen("GameFUE"));
        UIMainController.Instance.CloseAllWindowByEscape();
        Assert.False(GameContent.IsOpen("Journal"));

        GameContent.Tap("UIGameWindow.OnStartMatch3ButtonClick L1_Q2_Hedges");
        Assert.True(GameContent.IsOpen("GameFUE"), "the booster's tutorial was not shown");
        Assert.NotNull(GameObject.Find("unlock_booster_dynamite(Clone)"));
        Assert.True(StorageController.Instance.data.fueData.IsBoosterUnlocked(BoosterType.Dynamite));
        Assert.False(game.FUE.IsFUEScheduled("unlock_booster_dynamite"));
    }

    // ---- J44 debug and cheat panels ----

    // A tester's account (the server's qa flag) sees the cheats: in a level the HUD's adds a move and wins it; in the
    // garden the test panel's "go to quest" finishes every quest up to the one picked (their levels passed) and the
    // cheat menu adds coins.
    [Fact]
    public void J44_TheLevelsCheatsAddAMoveAndWin_TheGardensTestPanelJumpsToAQuestAndAddsCoins()
    {
        _content.Server.QaFlag = true;
        GameContent.ToGarden();
        GameContent.StartQuestLevel();
        int moves = SessionAssistant.MovesCount;
        GameContent.Tap("Button.Press@Cheats/AddMoves");
        Assert.Equal(moves + 1, SessionAssistant.MovesCount);
        GameContent.Tap("Button.Press@Cheats/FinishWinLevel");
        Assert.True(GameContent.Until(() => GameContent.IsOpen("LevelComplete")), "the level was not won");
        GameContent.Tap("UILevelCompleteWindow.ButtonLocationAction");
        Assert.True(GameContent.Until(() => !GameContent.Match3Loaded()), "the garden did not come back");

        GameController game = GameController.Instance;
        Dropdown quests = GameObject.Find("TestFunctionality/Quest").GetComponent<Dropdown>();
        GameContent.Tap("Dropdown.set_value@TestFunctionality/Quest " + quests.options.FindIndex(o => o.text == "L1_Q2_Hedges"));
        GameContent.Tap("TestFunctionality.GoToQuest");
        int coins = game.GetCoins() + 250;
        GameContent.Tap("TMP_InputField.Append@ChangeLevelMenu/Coins 250");
        GameContent.Tap("UIChangeLevelMenu.AddCoins");
        Assert.Equal(coins, game.GetCoins());
        Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("quest_1").Status);
        Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("L1_Q3_Fountain").Status);
        Assert.Equal(3, game.GetMatch3Level("quest_1", Match3Type.Additional));
    }
}
