/*
 * Brings a loaded save into agreement with the current chapter and day by completing quests that
 * lie behind them. It then replays the side effects of completed quests: building skins and shop
 * and training unlocks, and it marks purchased building skins. The location index and day id are
 * read once in the constructor, and every comparison uses those values. RepairSave sets quest
 * statuses first because RepairSaveByQuestInfo acts only on quests already Complete. RepairFUE is
 * separate and only opens the shop tutorial window.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using Shop;
using Training;
using UnityEngine;

public class RepairSaveManager {
    public int locationIndex;
    public int currentDayId;

    public QuestsDatabase questsDatabase;

    public RepairSaveManager() {
        this.locationIndex = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().LocationIndex;
        this.currentDayId = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay().Id;
        this.questsDatabase = MonoSingleton<AssetBundlesLoader>.Instance.GetQuestsDatabase(null, "QuestsDatabase");

    }

    public void RepairSave() {
        // One try covers all three steps, so an exception in an earlier step is logged and the
        // later steps are skipped.
        try {
            this.RepairQuests();
            this.RepairSaveByQuestInfo();
            this.RepairShopItems();
        }
        catch (System.Exception ex) {
            Debug.Log(ex);
        }
    }

    public void RepairFUE() {
        try {
            this.ShowShopFUE();
        }
        catch (System.Exception ex) {
            Debug.Log(ex);
        }
    }

    /// <summary>
    /// Example with current location 2 and day 5: an Available quest from location 1, or from
    /// location 2 day 3, becomes Complete and its follow-up quests become Available; one from
    /// location 2 day 5 is left alone. Quests without a parent day or chapter are skipped.
    /// </summary>
    private void RepairQuests() {
        Dictionary<string, Assets.Scripts.Quests.Quest> allQuests = MonoSingleton<QuestSystem>.Instance.AllQuests;
        foreach (var quest in allQuests) {
            if (quest.Value.Status != Assets.Scripts.Quests.Quest.State.Available) continue;
            if (quest.Value.AnimalAreaPack.ParentDay == null) continue;
            if (quest.Value.AnimalAreaPack.ParentDay.ParentChapter == null) continue;
            
            if (quest.Value.AnimalAreaPack.ParentDay.ParentChapter.LocationIndex < locationIndex) {
                quest.Value.Status = Assets.Scripts.Quests.Quest.State.Complete;
                for (int i = 0; i < quest.Value.QuestsOnFinish.Count; i++) {
                    // A follow-up set Available here can itself be completed when the loop reaches
                    // it, if it also lies behind the current day.
                    string questOnFinishId = quest.Value.QuestsOnFinish[i];
                    var q = MonoSingleton<QuestSystem>.Instance.GetQuestByName(questOnFinishId);

                    if (q != null) {
                        q.Status = Assets.Scripts.Quests.Quest.State.Available;
                    }
                }
            }

            if (quest.Value.AnimalAreaPack.ParentDay.ParentChapter.LocationIndex == locationIndex) {
                var dayId = quest.Value.AnimalAreaPack.ParentDay.Id;

                if (dayId < currentDayId) {
                    quest.Value.Status = Assets.Scripts.Quests.Quest.State.Complete;
                    for (int i = 0; i < quest.Value.QuestsOnFinish.Count; i++) {
                        string questOnFinishId = quest.Value.QuestsOnFinish[i];
                        var q = MonoSingleton<QuestSystem>.Instance.GetQuestByName(questOnFinishId);

                        if (q != null) {
                            q.Status = Assets.Scripts.Quests.Quest.State.Available;
                        }
                    }
                }
            }
        }
    }

    private void RepairSaveByQuestInfo() {
        List<QuestsDatabase.QuestInfo> quests = this.questsDatabase.quests;
        for (var i = 0; i < quests.Count; i++) {
            QuestsDatabase.QuestInfo questInfo = quests[i];
            var quest = MonoSingleton<QuestSystem>.Instance.GetQuestByName(questInfo.id);
            // Only quests already Complete replay their effects.
            if (quest.Status != Assets.Scripts.Quests.Quest.State.Complete) continue;

            this.RepairBuildings(questInfo);
            this.UnlockShop(questInfo.id);
            this.UnlockTraining(questInfo.id);


        }
    }

    private void RepairBuildings(QuestsDatabase.QuestInfo questInfo) {
        for (var i = 0; i < questInfo.buildings.Count; i++) {
            QuestsDatabase.QuestBuilding questBuilding = questInfo.buildings[i];
            Building building = GameController.Instance.Locations.GetBuildingByName(questBuilding.name);
            if (building == null) {
                Debug.LogFormat("Building not found {0}", questBuilding.name);
                continue;
            }

            // Customizable buildings are left as they are.
            if (building.IsCustomizable()) continue;

            // With a progress skin, the building is rebuilt in that skin unless it is under
            // construction or already shows it; without one, it is reset to customizable with its
            // default customize skin.
            if (!string.IsNullOrEmpty(questBuilding.progressSkin)) {
                if (building.InBuilding()) continue;
                if (questBuilding.progressSkin == building.CurrentSkin) continue;

                building.CurrentSkin = questBuilding.progressSkin;
                building.Build();
            } else {
                building.CurrentSkin = string.Empty;
                building.MakeCustomizeable();
                building.ChangeCustomizeSkin(building.GetDefaultCustomizeSkin().Name,BuildingTransitionType.MakeCustomizable);
            }
        }
    }

    private void RepairShopItems() {
        var buildingShopItems = ShopController.Instance.shopItems.FindAll(x => x is BuildingShopItem);
        for (var i = 0; i < buildingShopItems.Count; i++) {
            ShopItem item = buildingShopItems[i];
            var buildingOption = item as BuildingShopItem;
            var building = GameController.Instance.Locations.GetBuildingByName(buildingOption.buildingName);

            // Every bought building item marks its skin option unlocked and purchased, whatever
            // the quest state.
            if (item.status == Status.bought) {
                var skinOption = building.SkinOptions[buildingOption.skinName];

                skinOption.status = Status.unlocked;
                skinOption.Purchased = true;
            }
        }
    }

    private void UnlockShop(string questId) {
        string questIDToUnlockShop = ShopController.Instance.shopPacksStorage.questIDToUnlockShop;
        if (questId == questIDToUnlockShop) {
            if (!ShopController.Instance.isAvailable) {
                ShopController.Instance.isAvailable = true;
            }
        }
    }

    private void UnlockTraining(string questId) {
        string questIDToUnlockShop = TrainingController.Instance.settings.questIDToUnlockTraining;
        if (questId == questIDToUnlockShop) {
            if (!TrainingController.Instance.isAvailable) {
                TrainingController.Instance.isAvailable = true;
            }
        }
    }

    public void ShowShopFUE() {
        ShopPacksStorage shop = ShopController.Instance.shopPacksStorage;
        // The tutorial opens only when the shop is available and its tutorial has not been
        // watched; the window is opened before its FUE content is loaded.
        if (!MonoSingleton<ShopController>.Instance.isShopFUEWatched && MonoSingleton<ShopController>.Instance.isAvailable) {
            UIGameFUEWindow win = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            win.OpenWindow();
            win.LoadFUE(shop.shopFUEName);
        }
    }
}
