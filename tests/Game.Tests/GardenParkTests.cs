// The journal's photos and areas (J17), training (J18), the meta shop (J19) and business buildings (J20), played from the
// garden as the host plays them (taps on the shipped windows of host/GardenMeta) on the shipped content: the park's lamp
// and its skins, the dog's training and its cutscene, the kiosk, and the journal's photos and friends.
using System;
using System.Linq;
using Business;
using Match3Engine;
using Shop;
using Training;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static GameContent;

[Collection("Engine")]
public class GardenParkTests : IDisposable
{
    private readonly GameContent _content = GameContent.OfBuild();

    public void Dispose()
    {
        _content.Dispose();
    }

    // J17: the journal's photos and friends are locked until the trained dog's cutscene opens its page, a story photo
    // and the park; a hidden-element win's fragment shows on the historical photo, the last one the whole picture; a
    // restart keeps them, the pages with their texts; the chosen area's page shows its day.
    [Fact]
    public void J17_TheDogsCutsceneOpensJournalPages_FragmentsBuildTheOldPhoto_AndTheAreaPageOpens()
    {
        ToGarden();
        JournalController journal = GameController.Instance.Journal;
        Tap("UIGameWindow.OpenJournal");
        Tap("UIStoryPhotosContainer.UpdateContainer");
        Tap("UIJournalFriendsContainer.UpdateContainer");
        UIStoryPhoto story = UnityEngine.Object.FindObjectsOfType<UIStoryPhoto>().Single(p => p.Origin.Id == "story_1");
        UIJournalFriend dog = UnityEngine.Object.FindObjectsOfType<UIJournalFriend>().Single(f => f.Origin.Id == "dog");
        Assert.True(story.goLocked.activeSelf);
        Assert.Equal("Not met yet", dog.textElement.text);
        Assert.False(journal.GetAnimalArea("Park").Unlocked);

        Tap("UIQuestJournalWindow.CloseWindow");
        OpenTraining();
        Tap("UITrainingItem.OnPlayCutsceneButtonAction");
        Tap("UIGameWindow.OpenJournal");
        Tap("UIStoryPhotosContainer.UpdateContainer");
        Tap("UIJournalFriendsContainer.UpdateContainer");
        Assert.False(story.goLocked.activeSelf);
        Assert.Equal("story_1", story.photoImage.sprite.name);
        Assert.Equal("Dog", dog.textElement.text);
        Assert.True(journal.GetAnimalArea("Park").Unlocked);

        // What a won level with hidden elements does (LevelLogic), fragment by fragment; a restart keeps the journal.
        Tap("UIHistoricalPhotosContainer.UpdateContainer");
        Assert.True(UnityEngine.Object.FindObjectOfType<UIHistoricalPhoto>().goLock.activeSelf);
        PhotoFragment first = journal.GetRandomPhotoFragment();
        journal.UnlockPhotoFragment(first);
        Runner.SendApplicationQuit();
        _content.Restart();
        ToGarden();
        journal = GameController.Instance.Journal;
        Tap("UIGameWindow.OpenJournal");
        Tap("UIStoryPhotosContainer.UpdateContainer");
        Tap("UIJournalFriendsContainer.UpdateContainer");
        story = UnityEngine.Object.FindObjectsOfType<UIStoryPhoto>().Single(p => p.Origin.Id == "story_1");
        Assert.False(story.goLocked.activeSelf);
        Assert.Equal("The dog learned its first tricks in the garden.", story.textElement.text);
        Assert.Equal("Dog", UnityEngine.Object.FindObjectsOfType<UIJournalFriend>().Single(f => f.Origin.Id == "dog").textElement.text);
        Tap("UIHistoricalPhotosContainer.UpdateContainer");
        UIHistoricalPhoto photo = UnityEngine.Object.FindObjectOfType<UIHistoricalPhoto>();
        Assert.False(photo.goLock.activeSelf);
        Assert.Equal(first.SpriteName, photo.fragmentsContainer.GetAllItems().Values.Single().fragmentImage.sprite.name);
        journal.UnlockPhotoFragment(journal.GetRandomPhotoFragment());
        Assert.Null(journal.GetRandomPhotoFragment());
        Tap("UIHistoricalPhotosContainer.UpdateContainer");
        Assert.True(photo.imageUnlocked.gameObject.activeSelf);
        Assert.False(photo.fragmentsContainer.elementsRoot.gameObject.activeSelf);

        Tap("UIAnimalAreaObject.OnChoise true");
        Tap("UIQuestJournalWindow.SwitchWindow AnimalArea");
        Assert.True(IsOpen("AnimalArea"));
        Assert.Equal("In the garden", UIMainController.Instance.GetWindow<UIAnimalAreaWindow>("AnimalArea").DayNumberText.text);
    }

    // J18: a step is refused without its price; the training's level is played and won, the next step bought, the
    // cutscene played once; the save keeps the steps and the cutscene.
    [Fact]
    public void J18_ATrainingStepIsRefusedThenItsLevelIsWon_AStepBought_ItsCutscenePlayed_AndKept()
    {
        ToGarden();
        GameController game = GameController.Instance;
        TrainingItem dog = TrainingController.Instance.trainingItems.Single();
        Assert.True(game.TrySubstractCurrency(game.GetCoins() - 59, SoftCurrencyType.Coins));
        OpenTraining();
        UITrainingItem card = UnityEngine.Object.FindObjectOfType<UITrainingItem>();
        Tap("UITrainingItem.OnBuyButtonAction");
        Assert.Equal("0 / 2", card.currentProgress.text);
        Assert.Equal(59, game.GetCoins());

        Tap("UITrainingItem.OnPlayButtonAction");
        Assert.True(Until(() => IsOpen("TasksForLevel")));
        WinLevel();
        Assert.Equal(1, dog.upgrade.upgrade.currentProgress);
        int coins = game.GetCoins();
        OpenTraining();
        Tap("UITrainingItem.OnBuyButtonAction");
        Assert.Equal(coins - 60, game.GetCoins());
        Assert.Equal("2 / 2", UnityEngine.Object.FindObjectOfType<UITrainingItem>().currentProgress.text);
        Tap("UITrainingItem.OnPlayCutsceneButtonAction");
        Assert.Equal(CutsceneState.Finished, dog.cutsceneState);

        Runner.SendApplicationQuit();
        _content.Restart();
        ToGarden();
        dog = TrainingController.Instance.trainingItems.Single();
        Assert.Equal(2, dog.upgrade.upgrade.currentProgress);
        Assert.Equal(CutsceneState.Finished, dog.cutsceneState);
    }

    // A win counts for the current training only when the level is its own, and a finished training sells and plays
    // nothing more.
    [Fact]
    public void TrainingStepsCountOnlyTheirOwnLevel_AndStopAtTheGoal()
    {
        ToGarden();
        GameController game = GameController.Instance;
        TrainingItem dog = TrainingController.Instance.trainingItems.Single();
        TrainingController.Instance.currentTrainingItem = dog;
        LevelLoadController.SetMatch3Type(Match3Type.Training);
        LevelLoadController.SetQuestId("quest_1");
        TrainingController.Instance.TryIncreaseCurrentTrainingItemProgress();
        Assert.Equal(0, dog.upgrade.upgrade.currentProgress);
        LevelLoadController.SetQuestId("dog_agility");
        for (int i = 0; i < 3; i++)
        {
            TrainingController.Instance.TryIncreaseCurrentTrainingItemProgress();
        }
        Assert.Equal(2, dog.upgrade.upgrade.currentProgress);
        Assert.Null(dog.GetCurrentPrice());

        int coins = game.GetCoins();
        TrainingController.Instance.currentTrainingItem = null;
        OpenTraining();
        Tap("UITrainingItem.OnBuyButtonAction");
        Tap("UITrainingItem.OnPlayButtonAction");
        Assert.Equal(coins, game.GetCoins());
        Assert.Null(TrainingController.Instance.currentTrainingItem);
        Assert.False(IsOpen("TasksForLevel"));
    }

    // J19: the lamp's iron skin is bought when its popup is accepted, with its gift; the gold one is refused without
    // the coins (the bank opens); the save keeps the bought skin.
    [Fact]
    public void J19_AShopSkinIsBoughtWhenItsPopupIsAccepted_AnotherRefusedWithoutTheCoins_AndKept()
    {
        ToGarden();
        GameController game = GameController.Instance;
        int coins = game.GetCoins();
        OpenShop();
        Tap("Button.Press@PriceButton#1");
        Assert.True(IsOpen("CustomizeBuildingShop"));
        Tap("UICustomizeBuildingShopWindow.OnAcceptButtonClick");
        Assert.Equal(coins - 60, game.GetCoins());
        Assert.Equal(2, game.GetBoosterCount(BoosterType.Hammer));
        Assert.Equal(Status.bought, ShopController.Instance.shopItems[0].status);
        Assert.True(game.Locations.GetBuildingByName("ParkLamp").SkinOptions["park_lamp_iron"].Purchased);

        Tap("UIShopTypeContainer.UpdateContainer");
        Tap("Button.Press@PriceButton#2");
        Assert.True(IsOpen("BankPopup"));
        Assert.False(IsOpen("CustomizeBuildingShop"));
        Assert.Equal(coins - 60, game.GetCoins());
        Assert.Equal(Status.unlocked, ShopController.Instance.shopItems[1].status);

        Runner.SendApplicationQuit();
        _content.Restart();
        ToGarden();
        Assert.Equal(Status.bought, ShopController.Instance.shopItems[0].status);
        Assert.True(GameController.Instance.Locations.GetBuildingByName("ParkLamp").SkinOptions["park_lamp_iron"].Purchased);
    }

    // Declined, the skin is not sold, and the popup no longer answers for it.
    [Fact]
    public void AShopSkinIsNotSoldWhenItsPopupIsDeclined()
    {
        ToGarden();
        GameController game = GameController.Instance;
        int coins = game.GetCoins();
        OpenShop();
        Tap("Button.Press@PriceButton#1");
        Tap("UICustomizeBuildingShopWindow.OnDeclineButtonClick");
        UIMainController.Instance.GetWindow<UICustomizeBuildingShopWindow>("CustomizeBuildingShop").OnAcceptButtonClick();
        Assert.Equal(coins, game.GetCoins());
        Assert.Equal(Status.unlocked, ShopController.Instance.shopItems[0].status);
        Assert.False(game.Locations.GetBuildingByName("ParkLamp").SkinOptions["park_lamp_iron"].Purchased);
    }

    // J20: the kiosk is refused without its price (the bank opens), then built on its zone from the journal's store,
    // pays its income when its time is up, is moved (taken down, built again for free), upgraded, and kept.
    [Fact]
    public void J20_AKioskIsRefusedThenBuilt_PaysItsIncome_IsMovedAndUpgraded_AndKept()
    {
        ToGarden();
        GameController game = GameController.Instance;
        BusinessItem kiosk = game.BuildManager.GetItemWithName("Kiosk");
        Assert.True(game.TrySubstractCurrency(game.GetCoins() - 39, SoftCurrencyType.Coins));
        Tap("UIGameWindow.OpenJournal");
        Tap("Button.Press@BuyButton");
        Assert.True(IsOpen("BankPopup"));
        Assert.Equal(BusinessItem.State.Available, kiosk.state);
        Tap("UIBankPopup.CloseWindowAction");

        game.AddCurrency(61, SoftCurrencyType.Coins);
        Tap("UIGameWindow.OpenJournal");
        Tap("Button.Press@BuyButton");
        Tap("UIBuildPanel.Confirm");
        Tap("UIGameFUEWindow.CloseWindow");
        Assert.Equal(BusinessItem.State.Built, kiosk.state);
        Assert.Equal(60, game.GetCoins());
        Assert.Equal(GameObject.Find("SmallZone").transform.position, kiosk.businessBuilding.transform.position);

        ((TimedBusinessItem)kiosk).startTime -= 30;
        Tap("UIGameWindow.OpenJournal");
        Tap("Button.Press@IncomeButton");
        Assert.Equal(90, game.GetCoins());

        Tap("Button.Press@MoveButton");
        Tap("UIAskForMoveBusinessPopup.OnContinueButtonAction");
        Assert.Equal(BusinessItem.State.AvailableFree, kiosk.state);
        Tap("UIGameWindow.OpenJournal");
        Tap("Button.Press@ReBuildButton");
        Tap("UIGameFUEWindow.CloseWindow");
        Assert.Equal(BusinessItem.State.Built, kiosk.state);
        Tap("UIGameWindow.OpenJournal");
        Tap("UISlot.IncreaseProgressByBuy");
        Tap("UISlot.Upgrade");
        Assert.Equal(1, kiosk.level);
        Assert.Equal(70, game.GetCoins());

        Runner.SendApplicationQuit();
        _content.Restart();
        ToGarden();
        kiosk = GameController.Instance.BuildManager.GetItemWithName("Kiosk");
        Assert.Equal(BusinessItem.State.Built, kiosk.state);
        Assert.Equal(1, kiosk.level);
        Assert.NotNull(kiosk.businessBuilding);
    }

    // A big business goes on the zone the player taps while it is placed.
    [Fact]
    public void ABigBusinessIsPlacedOnTheTappedZone()
    {
        ToGarden();
        Tap("UIGameWindow.OpenJournal");
        Tap("Button.Press@BuyButton#2");
        Start.Input("click BigZone2");
        Tap("UIBuildPanel.Confirm");
        BusinessItem cinema = GameController.Instance.BuildManager.GetItemWithName("Cinema");
        Assert.Equal(BusinessItem.State.Built, cinema.state);
        Assert.Equal(3, cinema.buildZoneID);
    }

    // The training window, its animal's tab chosen.
    private static void OpenShop()
    {
        Tap("UIGameWindow.SwitchChildWindow Shop");
        Tap("UIShopTypeContainer.UpdateContainer");
    }

    private static void OpenTraining()
    {
        Tap("UIGameWindow.SwitchChildWindow Training");
        Tap("UITraingTypeContainer.UpdateContainer");
        Tap("UITrainingType.OnChoise");
    }

    // The level's two moves (lvl_0001's board), then back to the garden.
    private static void WinLevel()
    {
        Tap("UIMatch3TaskWindow.StartLevel");
        Assert.True(Until(() => Match3Loaded() && Settled()), "the level did not start");
        WinTheFirstLevel();
        Tap("UILevelCompleteWindow.ButtonLocationAction");
        Assert.True(Until(() => !Match3Loaded() && GameController.Instance.IsCompleteLoading), "the garden did not come back");
        Play(1f);
    }
}
