/*
 * Static helpers that each build one named analytics event, attach parameters and pass it to
 * AnalyticsController.Instance.SendEvent. Every event here except Purchase is flagged for both the
 * DEVTODEV and DORNERO targets, and Purchase calls RealPayment directly. Several methods add
 * context read at send time: coin and heart balances, deposit status from the purchase history,
 * and the current quest, quest pack and level from LevelLoadController. Unsync compares a chosen
 * save against values held in UnsincAnalyticsObject and then clears them, so those values must be
 * recorded before a conflict is reported.
 */
using Assets.Scripts.Analytics.Core;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Match3Engine;

namespace Assets.Scripts.Analytics
{
    public static class CommonEventsSender
    {
        /// <summary>
        /// RealPayment receives the arguments in a different order: price, currency, productId,
        /// transactionID.
        /// </summary>
        public static void Purchase(double price, string productId, string currency, string transactionID)
        {
            AnalyticsController.Instance.RealPayment(price, currency, productId, transactionID);
        }

		// Tutorial
		public static void TutorialSequence(string tutorialStepID)
		{
			EventObject eventObject = new EventObject("tutor_seq", AnalytictsType.DEVTODEV | AnalytictsType.DORNERO);
			eventObject.Params.AddParam("tutorial_step_id", tutorialStepID);
			AnalyticsController.Instance.SendEvent(eventObject);
		}

		// Система наград (монет, кристаллов, жизней)
		public static void Reward(string reward_id, string category, string source_id, int level, int amount)
        {
            EventObject eventObject = new EventObject("reward", AnalytictsType.DEVTODEV | AnalytictsType.DORNERO);
            eventObject.Params.AddParam("reward_id", reward_id);
            eventObject.Params.AddParam("source_id", source_id);
            eventObject.Params.AddParam("category", category);
            eventObject.Params.AddParam("level_id", level);
            eventObject.Params.AddParam("amount", amount);
            AnalyticsController.Instance.SendEvent(eventObject);
        }

        // Подключение Facebook
        public static void FacebookConnect()
        {
            EventObject eventObject = new EventObject("fb_connect", AnalytictsType.DEVTODEV | AnalytictsType.DORNERO);
            AnalyticsController.Instance.SendEvent(eventObject);
        }

        // Отключение Facebook
        public static void FacebookDisconnect()
        {
            EventObject eventObject = new EventObject("fb_disconnect", AnalytictsType.DEVTODEV | AnalytictsType.DORNERO);
            AnalyticsController.Instance.SendEvent(eventObject);
        }

        // Оценка игры в сторе
        public static void AppRate(string _screen_id, string _trigered_by, int stars, bool is_store_proceed)
        {
            // Parameter keys are sent exactly as spelled here, including trigered_by and
            // store_proceed.
            EventObject eventObject = new EventObject("rate_app", AnalytictsType.DEVTODEV | AnalytictsType.DORNERO);
            eventObject.Params.AddParam("screen_id", _screen_id);
            eventObject.Params.AddParam("trigered_by", _trigered_by);
            eventObject.Params.AddParam("stars", stars);
            eventObject.Params.AddParam("store_proceed", is_store_proceed);

            AnalyticsController.Instance.SendEvent(eventObject);
        }

        // Показ видеорекламы
        public static void VideoAdShow(string target, bool is_end, string reward_id, int reward, string source_type_id)
        {
            EventObject eventObject = new EventObject("ad", AnalytictsType.DEVTODEV | AnalytictsType.DORNERO);
            eventObject.Params.AddParam("target", target);
            eventObject.Params.AddParam("end", is_end);
            eventObject.Params.AddParam("reward_type", reward_id);
            eventObject.Params.AddParam("reward", reward);
            eventObject.Params.AddParam("source_type_id", source_type_id);
            // is_depositor is true once the purchase history holds any deposit. The life and coin
            // balances are read at send time.
            eventObject.Params.AddParam("is_depositor", StorageController.Instance.IAPHistory.GetDepositsCount() > 0);
            eventObject.Params.AddParam("lives_balance", StorageController.Instance.Progress.Hearts);
            eventObject.Params.AddParam("coins_balance", StorageController.Instance.Progress.Coins);
            AnalyticsController.Instance.SendEvent(eventObject);
        }

		// Квеста
		public static void Quest(string quest_category, string quest_id, string action_id, bool is_location_completed)
		{
			EventObject eventObject = new EventObject("quest", AnalytictsType.DEVTODEV | AnalytictsType.DORNERO);
			eventObject.Params.AddParam("quest_category", quest_category);
			eventObject.Params.AddParam("quest_id", quest_id);
			eventObject.Params.AddParam("action_id", action_id);
			// The boolean argument is sent under the key location_unlocked.
			eventObject.Params.AddParam("location_unlocked", is_location_completed);
			AnalyticsController.Instance.SendEvent(eventObject);
		}

		// Локации
		public static void Location(string location_id, string action_id)
		{
			EventObject eventObject = new EventObject("location", AnalytictsType.DEVTODEV | AnalytictsType.DORNERO);
			eventObject.Params.AddParam("location_id", location_id);
			eventObject.Params.AddParam("action_id", action_id);
			AnalyticsController.Instance.SendEvent(eventObject);
		}

		// Трата монет
		public static void CoinsSpent(string item_id, string category, string sub_category, int coins_spent)
        {
            EventObject eventObject = new EventObject("coins_spent", AnalytictsType.DEVTODEV | AnalytictsType.DORNERO);
            eventObject.Params.AddParam("item_id", item_id);
            eventObject.Params.AddParam("category", category);
            eventObject.Params.AddParam("sub_category", sub_category);
            eventObject.Params.AddParam("coins_spent", coins_spent);
            // Quest context is added only when a quest id is set, with the pack id looked up by
            // quest name. Otherwise the same three keys get "none", "none" and 0, so the event
            // always carries the same keys.
            if (LevelLoadController.QuestId != null)
            {
                eventObject.Params.AddParam("quest_category_id", QuestSystem.Instance.GetQuestByName(LevelLoadController.QuestId).AnimalAreaPack.Id);
                eventObject.Params.AddParam("quest_id", LevelLoadController.QuestId);
                eventObject.Params.AddParam("level_id", LevelLoadController.LevelNumber);
            }
            else
            {
                eventObject.Params.AddParam("quest_category_id", "none");
                eventObject.Params.AddParam("quest_id", "none");
                eventObject.Params.AddParam("level_id", 0);
            }

            eventObject.Params.AddParam("coins_balance", StorageController.Instance.Progress.Coins);
            AnalyticsController.Instance.SendEvent(eventObject);
        }

        // Получение монет
        public static void CoinsReceived(string category, string source_id, int coins_received)
        {
            EventObject eventObject = new EventObject("coins_received", AnalytictsType.DEVTODEV | AnalytictsType.DORNERO);
            eventObject.Params.AddParam("category", category);
            eventObject.Params.AddParam("source_id", source_id);
            eventObject.Params.AddParam("coins_received", coins_received);
            eventObject.Params.AddParam("coins_balance", StorageController.Instance.Progress.Coins);
            // Unlike CoinsSpent, this chooses the quest branch by whether a LevelLoadController
            // instance exists, not by whether QuestId is set.
            if (LevelLoadController.HasInstance)
            {
                eventObject.Params.AddParam("quest_category_id", QuestSystem.Instance.GetQuestByName(LevelLoadController.QuestId).AnimalAreaPack.Id);
                eventObject.Params.AddParam("quest_id", LevelLoadController.QuestId);
                eventObject.Params.AddParam("level_id", LevelLoadController.LevelNumber);
            }
            else
            {
                eventObject.Params.AddParam("quest_category_id", "none");
                eventObject.Params.AddParam("quest_id", "none");
                eventObject.Params.AddParam("level_id", 0);
            }
            AnalyticsController.Instance.SendEvent(eventObject);
        }

        // Конфликт сохранений
        public static void Unsync(ConflictCase cc, bool is_local_stay)
        {
            EventObject eventObject = new EventObject("unsync", AnalytictsType.DEVTODEV | AnalytictsType.DORNERO);
            eventObject.Params.AddParam("auto_sync", UnsincAnalyticsObject.AutoSync);
            eventObject.Params.AddParam("currency1_last", UnsincAnalyticsObject.Currency1Last);
            ProgressData data = cc.localState.progressData;

            if (!is_local_stay)
            {
                data = cc.serverSave.data.state.progressData;
            }

            eventObject.Params.AddParam("currency1_new", data.Coins);

            if (data.Coins > UnsincAnalyticsObject.Currency1Last)
            {
                eventObject.Params.AddParam("unsync_coins", "higher");
            }
            else if (data.Coins < UnsincAnalyticsObject.Currency1Last)
            {
                eventObject.Params.AddParam("unsync_coins", "lower");
            }
            else
            {
                eventObject.Params.AddParam("unsync_coins", "equal");
            }

            if (data.AllCompletedM3Levels > UnsincAnalyticsObject.LevelsLast)
            {
                eventObject.Params.AddParam("unsync_levels", "higher");
            }
            else if (data.AllCompletedM3Levels < UnsincAnalyticsObject.LevelsLast)
            {
                eventObject.Params.AddParam("unsync_levels", "lower");
            }
            else
            {
                eventObject.Params.AddParam("unsync_levels", "equal");
            }

            AnalyticsController.Instance.SendEvent(eventObject);

            // Clearing after the send makes the next conflict report start again from 0 and
            // "popup".
            UnsincAnalyticsObject.Clear();
        }

    }
}
