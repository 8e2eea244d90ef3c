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

    // A won level that unlocks a booster (BoosterSettings: autoReward at the quest's next level) gives one and schedules
    // its tutorial (ProgressData.ScheduledFUEs); the next level's task window then unlocks it for good (FUEData) and shows
    // the tutorial in the GameFUE window.
    [Fact]
    public void J30_AnUnlockedBoostersTutorialIsScheduledThenShownWithTheNextLevel()
    {
        string settings = Path.Combine(_content.BundlesFolder, "settings", "Assets", "SettingsBundles", "BoosterSettings.asset");
        System.Text.Json.Nodes.JsonNode boosters = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(settings));
        System.Text.Json.Nodes.JsonNode hammer = boosters["boosterItems"].AsArray().First(b => (int)b["type"] == (int)BoosterType.Hammer);
        hammer["autoReward"] = true;
        hammer["minLevels"] = System.Text.Json.Nodes.JsonNode.Parse("[{\"match3Type\":2,\"match3TypeKey\":\"quest_1\",\"match3Level\":2}]");
        File.WriteAllText(settings, boosters.ToJsonString());
        GameController game = GameContent.EnterGarden();
        int hammers = game.GetBoosterCount(BoosterType.Hammer);

        LevelLoadController.SetQuestId("quest_1");
        LevelLoadController.SetMatch3Type(Match3Type.Additional);
        LevelLoadController.SetLevelNumber(1);
        game.CompleteMatch3Level(new System.Collections.Generic.List<Match3Level.LevelReward>());
        Assert.Equal(hammers + 1, game.GetBoosterCount(BoosterType.Hammer));
        Assert.True(game.FUE.IsFUEScheduled("unlock_booster_hammer"));
        Assert.False(StorageController.Instance.data.fueData.IsBoosterUnlocked(BoosterType.Hammer));

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OnStartMatch3ButtonClick(Match3Type.Additional, "quest_1");
        Start.Play(1f);
        Assert.True(UIMainController.Instance.GetWindow("GameFUE").IsWindowVisible(), "the booster's tutorial was not shown");
        Assert.True(StorageController.Instance.data.fueData.IsBoosterUnlocked(BoosterType.Hammer));
        Assert.False(game.FUE.IsFUEScheduled("unlock_booster_hammer"));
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
        GameContent.Tap("Dropdown.set_value@TestFunctionality/Quest " + quests.options.FindIndex(o => o.text == "quest_1"));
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
