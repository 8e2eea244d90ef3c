/*
 * Static builders for events flagged for the DEVTODEV target only. LevelAttemps and LevelDeposits
 * read the current LevelAttempsAnalyticsObject.Instance fields, so their values are meaningful
 * only while an attempt is open. LevelAttempsAnalyticsObject.EndMatch3 calls both before it resets
 * that object. BuyIAP combines the bought product with the purchase source recorded on
 * IapController and the current quest and level.
 */
using Assets.Scripts.Analytics.Addition;
using Assets.Scripts.Analytics.Core;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Match3Engine;

namespace Assets.Scripts.Analytics
{
    public static class DevToDevEventsSender
    {
        /// <summary>
        /// The event name is buy_ipa. Quest fields fall back to "none", "none" and 0 when no quest
        /// id is set.
        /// </summary>
        public static void BuyIAP(IAPProduct iapProduct)
        {
            EventObject eventObject = new EventObject("buy_ipa", AnalytictsType.DEVTODEV);
            eventObject.Params.AddParam("purchase_name", iapProduct.Key);
            eventObject.Params.AddParam("price", iapProduct.PriceUSD);
            eventObject.Params.AddParam("source_type_id", IapController.Instance.CurrentSourceTypeID);
            eventObject.Params.AddParam("source_id", IapController.Instance.CurrentSourceID);
            eventObject.Params.AddParam("item_id", IapController.Instance.CurrentItemID);
            if (LevelLoadController.QuestId != null)
            {
                eventObject.Params.AddParam("quest_category", QuestSystem.Instance.GetQuestByName(LevelLoadController.QuestId).AnimalAreaPack.Id);
                eventObject.Params.AddParam("quest", LevelLoadController.QuestId);
                eventObject.Params.AddParam("level", LevelLoadController.LevelNumber);
            }
            else
            {
                eventObject.Params.AddParam("quest_category", "none");
                eventObject.Params.AddParam("quest", "none");
                eventObject.Params.AddParam("level", 0);
            }

            // new_depositor is true only when the history has exactly one deposit and its first
            // item was bought once, so a second purchase of the same item makes it false. The
            // count check runs first, so the item lookup happens only when that count is 1.
            eventObject.Params.AddParam("new_depositor", StorageController.Instance.IAPHistory.GetDepositsCount() == 1 && StorageController.Instance.IAPHistory.GetItems()[0].PurchaseCount == 1);

            AnalyticsController.Instance.SendEvent(eventObject);
        }

        public static void LevelAttemps()
        {
            EventObject eventObject = new EventObject("level_attempts", AnalytictsType.DEVTODEV);
            // Versions are joined with an underscore, so bundle 12 and level 3 give "12_3"; quest
            // name and level id are joined the same way.
            eventObject.Params.AddParam("bundle_ver_level_ver", LevelAttempsAnalyticsObject.Instance.bundleVersion + "_" + LevelAttempsAnalyticsObject.Instance.levelVersion);
            eventObject.Params.AddParam("abgroup", LevelAttempsAnalyticsObject.Instance.abGroupName);
            eventObject.Params.AddParam("type", (int)LevelAttempsAnalyticsObject.Instance.match3Type);
            eventObject.Params.AddParam("quest_id_level_id", LevelAttempsAnalyticsObject.Instance.questName + "_" + LevelAttempsAnalyticsObject.Instance.levelId);
            eventObject.Params.AddParam("completed", LevelAttempsAnalyticsObject.Instance.completed);
            eventObject.Params.AddParam("adsteps", LevelAttempsAnalyticsObject.Instance.stepPurchasesCount);
            eventObject.Params.AddParam("unused_steps_add", LevelAttempsAnalyticsObject.Instance.unusedSteps);

            // Each of the six booster slots reports its usage count, or 0 when that booster was
            // not used. booster1 to booster6 map in order to Bomb5X2, Bomb2AndBomb3, Bomb4,
            // DynamiteAndLightning, Hammer and Swap, and any other key in boostersUsage is not
            // sent.
            int val = 0;

            if (LevelAttempsAnalyticsObject.Instance.boostersUsage.TryGetValue(BoosterType.Bomb5X2, out val))
            {
                eventObject.Params.AddParam("booster1", val);
            }
            else
            {
                eventObject.Params.AddParam("booster1", 0);
            }
            if (LevelAttempsAnalyticsObject.Instance.boostersUsage.TryGetValue(BoosterType.Bomb2AndBomb3, out val))
            {
                eventObject.Params.AddParam("booster2", val);
            }
            else
            {
                eventObject.Params.AddParam("booster2", 0);
            }
            if (LevelAttempsAnalyticsObject.Instance.boostersUsage.TryGetValue(BoosterType.Bomb4, out val))
            {
                eventObject.Params.AddParam("booster3", val);
            }
            else
            {
                eventObject.Params.AddParam("booster3", 0);
            }
            if (LevelAttempsAnalyticsObject.Instance.boostersUsage.TryGetValue(BoosterType.DynamiteAndLightning, out val))
            {
                eventObject.Params.AddParam("booster4", val);
            }
            else
            {
                eventObject.Params.AddParam("booster4", 0);
            }
            if (LevelAttempsAnalyticsObject.Instance.boostersUsage.TryGetValue(BoosterType.Hammer, out val))
            {
                eventObject.Params.AddParam("booster5", val);
            }
            else
            {
                eventObject.Params.AddParam("booster5", 0);
            }
            if (LevelAttempsAnalyticsObject.Instance.boostersUsage.TryGetValue(BoosterType.Swap, out val))
            {
                eventObject.Params.AddParam("booster6", val);
            }
            else
            {
                eventObject.Params.AddParam("booster6", 0);
            }

            // gold_value is the coin worth summed by the use, refill and balloon hooks, while
            // coins_spent counts only what was paid. NoobHelpId is added as the enum value itself,
            // whereas match3Type above is cast to int.
            eventObject.Params.AddParam("gold_value", LevelAttempsAnalyticsObject.Instance.coinsValue);
            eventObject.Params.AddParam("coins_spent", LevelAttempsAnalyticsObject.Instance.coinsSpent);
            eventObject.Params.AddParam("curr1_received", LevelAttempsAnalyticsObject.Instance.currencyReward);
            eventObject.Params.AddParam("noob_booster_id_add", LevelAttempsAnalyticsObject.Instance.NoobHelpId);
            eventObject.Params.AddParam("noob_is_show", LevelAttempsAnalyticsObject.Instance.isNoobHelpShowed);

            AnalyticsController.Instance.SendEvent(eventObject);
        }

        public static void LevelDeposits()
        {
            EventObject eventObject = new EventObject("level_deposits", AnalytictsType.DEVTODEV);
            eventObject.Params.AddParam("bundle_ver_level_ver", LevelAttempsAnalyticsObject.Instance.bundleVersion + "_" + LevelAttempsAnalyticsObject.Instance.levelVersion);
            eventObject.Params.AddParam("abgroup", LevelAttempsAnalyticsObject.Instance.abGroupName);
            eventObject.Params.AddParam("type", (int)LevelAttempsAnalyticsObject.Instance.match3Type);
            eventObject.Params.AddParam("quest_id_level_id", LevelAttempsAnalyticsObject.Instance.questName + "_" + LevelAttempsAnalyticsObject.Instance.levelId);
            eventObject.Params.AddParam("completed", LevelAttempsAnalyticsObject.Instance.completed);
            eventObject.Params.AddParam("new_depositor", LevelAttempsAnalyticsObject.Instance.newDepositor);
            eventObject.Params.AddParam("gross", LevelAttempsAnalyticsObject.Instance.gross);
            // level_deposits is the during-level plus before-level sum stored by EndMatch3. gross
            // is the purchase-history total read at that same moment.
            eventObject.Params.AddParam("level_deposits", LevelAttempsAnalyticsObject.Instance.depositsCount);

            AnalyticsController.Instance.SendEvent(eventObject);
        }

        /// <summary>
        /// Sends a zoo_advertising event with no parameters.
        /// </summary>
        public static void ZooAd()
        {
            EventObject eventObject = new EventObject("zoo_advertising", AnalytictsType.DEVTODEV);

            AnalyticsController.Instance.SendEvent(eventObject);
        }
    }
}
