/*
 * The garden's meta jobs as the game runs them after its start (host/Start with the server stand-in): quests, days and
 * chapters, the journal, training and the meta shop. Each test copies the build's Resources and Bundles into a folder of
 * its own and adds the content these jobs need (a second day and chapter, a Bench with a skin sold in the shop, a shop
 * pack, a dog training), then starts the garden.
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

    // ---- J17 journal ----

    [Fact]
    public void J17_TheJournalIsReadFromItsSettings_PhotosUnlock_AndAreasComeBackFromTheSave()
    {
        GameController game = EnterGarden();
        JournalController journal = game.Journal;
        Assert.Equal(new[] { "story_1", "story_2" }, journal.GetAllStoryPhotos().Select(p => p.Id).ToArray());
        Assert.Empty(journal.GetUnlockedStoryPhotos());
        Assert.True(journal.GetAllJournalFriends().Single().Unlocked);
        Assert.Equal(new[] { "fountain_1900_1", "fountain_1900_2" },
            journal.GetAllHistoricalPhotos().Single().fragments.Select(f => f.Id).ToArray());
        Assert.False(journal.GetAnimalArea("Garden").Unlocked);

        journal.UnlockStoryPhoto("story_2");
        Assert.Equal("story_2", journal.GetUnlockedStoryPhotos().Single().Id);
        UIStoryPhotosContainer stories = Prefab<UIStoryPhotosContainer>("StoryPhotos");
        stories.UpdateContainer();
        Assert.True(stories.GetAllItems()["story_1"].goLocked.activeSelf);
        Assert.False(stories.GetAllItems()["story_2"].goLocked.activeSelf);

        // Fragments are drawn among the locked ones only, and the last one drawn leaves none; the photo shows its
        // lock, then the fragments found, then the whole picture.
        UIHistoricalPhotosContainer photos = Prefab<UIHistoricalPhotosContainer>("HistoricalPhotos");
        GameObject fragment = new GameObject("Fragment", typeof(RectTransform));
        photos.elementTemplate.fragmentsContainer.elementTemplate = fragment.AddComponent<UIPhotoFragment>();
        photos.elementTemplate.fragmentsContainer.elementTemplate.fragmentImage = fragment.AddComponent<UnityEngine.UI.Image>();
        photos.UpdateContainer();
        UIHistoricalPhoto photo = photos.GetAllItems()["fountain_1900"];
        Assert.True(photo.goLock.activeSelf);
        PhotoFragment first = journal.GetRandomPhotoFragment();
        journal.UnlockPhotoFragment(first);
        photos.UpdateContainer();
        Assert.False(photo.goLock.activeSelf);
        Assert.True(photo.fragmentsContainer.elementsRoot.gameObject.activeSelf);
        Assert.Equal(1, photo.fragmentsContainer.Count());
        PhotoFragment second = journal.GetRandomPhotoFragment();
        Assert.NotSame(first, second);
        journal.UnlockPhotoFragment(second);
        Assert.Null(journal.GetRandomPhotoFragment());
        photos.UpdateContainer();
        Assert.True(photo.imageUnlocked.gameObject.activeSelf);
        Assert.False(photo.fragmentsContainer.elementsRoot.gameObject.activeSelf);

        // An area the player has reached is saved (AreaData) and opens its journal page on the next start.
        Start.Play(1f);
        StorageController.Instance.SaveAll();
        Start.Play(1f);
        Assert.Contains(StorageController.Instance.data.areaData.areas, a => a.key == "Garden");

        _content.Restart();
        game = EnterGarden();
        Assert.True(game.Journal.GetAnimalArea("Garden").Unlocked);
        Assert.True(game.Journal.UnlockAnyAnimalArea());
    }

    // ---- J18 training ----

    [Fact]
    public void J18_ATrainingStepIsBought_ItsLevelIsPlayed_ItsCutsceneRuns_AndTheSaveKeepsIt()
    {
        GameController game = EnterGarden();
        int coins = game.GetCoins();
        TrainingItem dog = TrainingController.Instance.trainingItems.Single();
        Assert.Equal("dog_agility", dog.key);
        Assert.Equal(Status.unlocked, dog.currentStatus);
        UITrainingItem card = TrainingCard(dog);

        card.OnBuyButtonAction();
        Assert.Equal(coins - 20, game.GetCoins());
        Assert.Equal(1, dog.upgrade.upgrade.currentProgress);
        Assert.Equal(30, dog.GetCurrentPrice().value);
        Assert.Equal("1 / 2", card.currentProgress.text);

        card.OnPlayButtonAction();
        Start.Play(1f);
        Assert.Same(dog, TrainingController.Instance.currentTrainingItem);
        Assert.True(UIMainController.Instance.GetWindow("TasksForLevel").IsWindowVisible());

        card.OnPlayCutsceneButtonAction();
        Assert.Equal(CutsceneState.Finished, dog.cutsceneState);

        StorageController.Instance.SaveAll();
        Start.Play(1f);
        _content.Restart();
        game = EnterGarden();
        dog = TrainingController.Instance.trainingItems.Single();
        Assert.Equal(1, dog.upgrade.upgrade.currentProgress);
        Assert.Equal(CutsceneState.Finished, dog.cutsceneState);
        Assert.Equal(Status.unlocked, dog.currentStatus);
    }

    [Fact]
    public void TrainingStepsStopAtTheGoal_CountOnlyTheirOwnLevel_AndAreNotSoldWithoutTheCoins()
    {
        GameController game = EnterGarden();
        TrainingItem dog = TrainingController.Instance.trainingItems.Single();

        Assert.True(game.TrySubstractCurrency(game.GetCoins() - 19, SoftCurrencyType.Coins));
        dog.BuyAction();
        Assert.Equal(0, dog.upgrade.upgrade.currentProgress);
        Assert.Equal(19, game.GetCoins());

        // A win counts for the current training item only when the level is its own.
        TrainingController.Instance.currentTrainingItem = dog;
        Match3Engine.LevelLoadController.SetMatch3Type(Match3Engine.Match3Type.Additional);
        Match3Engine.LevelLoadController.SetQuestId("L1_Q3_Fountain");
        TrainingController.Instance.TryIncreaseCurrentTrainingItemProgress();
        Assert.Equal(0, dog.upgrade.upgrade.currentProgress);
        Match3Engine.LevelLoadController.SetQuestId("dog_agility");
        TrainingController.Instance.TryIncreaseCurrentTrainingItemProgress();
        TrainingController.Instance.TryIncreaseCurrentTrainingItemProgress();
        TrainingController.Instance.TryIncreaseCurrentTrainingItemProgress();
        Assert.Equal(2, dog.upgrade.upgrade.currentProgress);
        Assert.Null(dog.GetCurrentPrice());

        // At the goal nothing more is sold and no level is started.
        game.AddCurrency(100, SoftCurrencyType.Coins);
        dog.BuyAction();
        Assert.Equal(119, game.GetCoins());
        TrainingController.Instance.currentTrainingItem = null;
        dog.PlayAction();
        Start.Play(1f);
        Assert.Null(TrainingController.Instance.currentTrainingItem);
        Assert.False(UIMainController.Instance.GetWindow("TasksForLevel").IsWindowVisible());
    }

    // ---- J19 meta shop items ----

    [Fact]
    public void J19_AShopSkinIsBoughtWhenItsPopupIsAccepted_WithItsGifts_AndTheSaveKeepsIt()
    {
        GameController game = EnterGarden();
        int coins = game.GetCoins();
        ShopItem item = ShopController.Instance.GetShopItems((int)ShopPackType.Building).Single();
        Assert.Equal("bench_marble_item", item.key);
        Assert.Equal(Status.unlocked, item.status);
        Building bench = game.Locations.GetBuildingByName("Bench");
        Assert.False(bench.SkinOptions["bench_marble"].Purchased);

        // The price button of the item's card.
        item.Buy(item.prices[0]);
        UICustomizeBuildingShopWindow popup = UIMainController.Instance.GetWindow<UICustomizeBuildingShopWindow>("CustomizeBuildingShop");
        popup.OnAcceptButtonClick();
        Start.Play(1f);

        Assert.Equal(coins - 60, game.GetCoins());
        Assert.Equal(Status.bought, item.status);
        Assert.Equal(2, StorageController.Instance.Progress.GetBooster(BoosterType.Hammer));
        Assert.True(bench.SkinOptions["bench_marble"].Purchased);
        Assert.Equal(Status.unlocked, bench.SkinOptions["bench_marble"].status);
        Assert.Contains(StorageController.Instance.data.shopData.shopItems, s => s.key == "bench_marble_item" && s.status == Status.bought);

        _content.Restart();
        game = EnterGarden();
        item = ShopController.Instance.shopItems.Single();
        Assert.Equal(Status.bought, item.status);
        Assert.True(game.Locations.GetBuildingByName("Bench").SkinOptions["bench_marble"].Purchased);
        Assert.Equal(coins - 60, game.GetCoins());
    }

    [Fact]
    public void AShopItemIsNotSoldWhenDeclinedOrWithoutTheCoins()
    {
        GameController game = EnterGarden();
        int coins = game.GetCoins();
        ShopItem item = ShopController.Instance.shopItems.Single();
        UICustomizeBuildingShopWindow popup = UIMainController.Instance.GetWindow<UICustomizeBuildingShopWindow>("CustomizeBuildingShop");

        item.Buy(item.prices[0]);
        popup.OnDeclineButtonClick();
        Start.Play(1f);
        Assert.Equal(coins, game.GetCoins());
        Assert.Equal(Status.unlocked, item.status);

        // Declined once, the popup no longer answers for this item.
        popup.OnAcceptButtonClick();
        Assert.Equal(coins, game.GetCoins());

        Assert.True(game.TrySubstractCurrency(game.GetCoins() - 59, SoftCurrencyType.Coins));
        item.Buy(item.prices[0]);
        Start.Play(1f);
        Assert.True(UIMainController.Instance.GetWindow("BankPopup").IsWindowVisible());
        popup.OnAcceptButtonClick();
        Assert.Equal(59, game.GetCoins());
        Assert.Equal(Status.unlocked, item.status);
        Assert.False(game.Locations.GetBuildingByName("Bench").SkinOptions["bench_marble"].Purchased);
    }

    // ---- the garden ----

    // The journal button, then the quest's complete button in the journal.
    private static void CompleteFromJournal(string quest)
    {
        Start.Input("UIGameWindow.OpenJournal");
        Assert.True(UIMainController.Instance.GetWindow("Journal").IsWindowVisible());
        Start.Input("UIQuestJournal.OnButtonComplete " + quest);
    }

    // A training card as the training window's prefab holds it, showing the item.
    private static UITrainingItem TrainingCard(TrainingItem item)
    {
        GameObject go = new GameObject("TrainingItem");
        UITrainingItem card = go.AddComponent<UITrainingItem>();
        GameObject bar = new GameObject("Progress");
        bar.transform.SetParent(go.transform, false);
        bar.AddComponent<UnityEngine.UI.Slider>();
        card.progressBar = bar.AddComponent<UIProgressBar>();
        Blanks.Fill(go);
        foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
        {
            if (child != go.transform)
            {
                Blanks.Fill(child.gameObject);
            }
        }
        Runner.Frame();
        card.Origin = item;
        return card;
    }

    // A journal part as its prefab holds it: the element templates and their parts blank.
    private static T Prefab<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        T part = go.AddComponent<T>();
        FillBlanks(go);
        return part;
    }

    private static void FillBlanks(GameObject go)
    {
        System.Collections.Generic.HashSet<Transform> filled = new System.Collections.Generic.HashSet<Transform>();
        for (int pass = 0; pass < 5; pass++)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                if (filled.Add(t))
                {
                    Blanks.Fill(t.gameObject);
                }
            }
        }
        Runner.Frame();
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

        _content.Write(settings + "BuildingsSettings.asset",
            "{\"$type\":\"BuildingSettingsSpace.BuildingsSettings\",\"building\":["
            + BuildingJson("Bench", StepJson("bench_broken", 0, 0, 1), StepJson("bench_wood", 2, 0, 1), StepJson("bench_stone", 2, 40, 1),
                StepJson("bench_gold", 2, 500, 1), StepJson("bench_marble", 2, 0, 0))
            + "]}");

        _content.Write(settings + "journal.xml",
            "<journal><story><photo id=\"story_1\" unlocked=\"false\" textkey=\"Journal.Story1\" />"
            + "<photo id=\"story_2\" unlocked=\"false\" textkey=\"Journal.Story2\" /></story>"
            + "<friends><photo id=\"gardener\" unlocked=\"true\" lockedsprite=\"gardener_locked\" unlockedsprite=\"gardener\" /></friends>"
            + "<animalareas><area id=\"Garden\" unlocked=\"false\" /></animalareas>"
            + "<historicalphotos><photo id=\"fountain_1900\">"
            + "<fragment id=\"fountain_1900_1\" spritename=\"fragment_1\" width=\"100\" height=\"100\" pointx=\"0\" pointy=\"0\" rotated=\"false\" unlocked=\"false\" />"
            + "<fragment id=\"fountain_1900_2\" spritename=\"fragment_2\" width=\"100\" height=\"100\" pointx=\"100\" pointy=\"0\" rotated=\"true\" unlocked=\"false\" />"
            + "</photo></historicalphotos></journal>");

        _content.Write(settings + "ShopSettings.asset",
            "{\"$type\":\"Shop.ShopPacksStorage\",\"isOn\":true,\"shopFUEName\":\"open_shop\",\"questIDToUnlockShop\":\"\",\"packs\":[\"Shop/BuildingsPack\"]}");
        _content.Write(settings + "TrainingSettings.asset",
            "{\"$type\":\"Training.TrainingSettings\",\"isOn\":true,\"questIDToUnlockTraining\":\"\",\"trainings\":[\"Training/DogAgility\"],"
            + "\"useDifferentGroups\":false,\"trainingFUEName\":\"open_training\"}");
        _content.Write(settings + "AllGiftsPacks.asset", "{\"$type\":\"Gifts.AllGiftsPacks\",\"packs\":[\"Gifts/BenchGift\"]}");

        _content.Write("Resources/Shop/BuildingsPack.json",
            "{\"$type\":\"Shop.ShopPack\",\"key\":\"buildings\",\"type\":" + (int)ShopPackType.Building + ",\"shopItems\":[\"Shop/BenchMarble\"]}");
        _content.Write("Resources/Shop/BenchMarble.json",
            "{\"$type\":\"Shop.BuildingShopItem\",\"key\":\"bench_marble_item\",\"giftPackName\":\"BenchGift\",\"serializedStatus\":1,"
            + "\"cutsceneObjectName\":\"bench_marble\",\"prices\":[{\"currencyType\":0,\"value\":60}],\"buildingName\":\"Bench\",\"skinName\":\"bench_marble\"}");
        _content.Write("Resources/Gifts/BenchGift.json", "{\"$type\":\"Gifts.GiftsPack\",\"giftList\":[\"Gifts/BenchGiftHammer\"]}");
        _content.Write("Resources/Gifts/BenchGiftHammer.json",
            "{\"$type\":\"Gifts.BoosterGift\",\"giftName\":\"Hammer\",\"value\":2,\"boosterType\":" + (int)BoosterType.Hammer + "}");
        _content.Write("Resources/Training/DogAgility.json",
            "{\"$type\":\"Training.TrainingItem\",\"key\":\"dog_agility\",\"animalName\":\"Dog\",\"animalType\":0,\"status\":1,"
            + "\"cutsceneName\":\"dog_agility\",\"upgrade\":{\"upgrade\":{\"progress\":2,\"match3Type\":" + (int)Match3Engine.Match3Type.Additional
            + ",\"match3TypeKey\":\"dog_agility\"},\"prices\":[{\"currencyType\":0,\"value\":20},{\"currencyType\":0,\"value\":30}]}}");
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
