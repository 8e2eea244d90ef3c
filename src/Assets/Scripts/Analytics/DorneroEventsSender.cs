/*
 * Builds four kinds of analytics events (wallet balance, in-app purchase, level attempt result and
 * level setup) and hands each one to the shared AnalyticsController singleton. Each method creates
 * an EventObject tagged DORNERO, adds named parameters (most tagged NONE), and sends it at the
 * end. The data comes from other singletons: QuestSystem and StorageController for quests, coins,
 * boosters and purchase history, IapController for the purchase source, and
 * LevelAttempsAnalyticsObject for the level state. The level methods only read that shared object,
 * so whatever code fills it has to run before LevelSetup or LevelAttemps is called.
 */
using Assets.Scripts.Analytics.Addition;
using Assets.Scripts.Analytics.Core;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Analytics
{
	/// <summary>
	/// Stateless: every value is read from singletons or arguments when a method is called, and
	/// nothing is kept between calls.
	/// </summary>
	public static class DorneroEventsSender
	{

		/// <summary>
		/// Reports the current quest slots together with the coin and booster stock at the moment
		/// of the call.
		/// </summary>
		public static void Balance()
		{
			EventObject eventObject = new EventObject("balance",AnalytictsType.DORNERO);
			var availableQuests = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay().GetAvailableQuests();
			// Slot numbers start at 1, so the keys read quest_id1, quest_id2 and so on rather than
			// starting from zero.
			int i = 1;
			foreach (var quest in availableQuests)
			{
				// Each available quest of the current day fills one numbered slot with its area
				// pack id, its quest id and its level.
				eventObject.Params.AddParam("quest_category" + i, quest.AnimalAreaPack.Id, AnalytictsType.NONE);
				eventObject.Params.AddParam("quest_id" + i, quest.Id, AnalytictsType.NONE);

				// When no match-3 data is stored for the quest, the level slot gets 0; otherwise
				// it gets the stored field l widened to long.
				AdditionalMatch3Data additionalMatch3Data = MonoSingleton<StorageController>.Instance.Progress.GetMatch3Data(quest.Id);
				if (additionalMatch3Data == null)
				{
					eventObject.Params.AddParam("level_id" + i, 0L, AnalytictsType.NONE);
				}
				else
				{
					eventObject.Params.AddParam("level_id" + i, (long) additionalMatch3Data.l, AnalytictsType.NONE);
				}

				i++;
			}
			// Pads the slots up to number 4 with "none" and 0, so that keys 1 to 4 are present
			// even on a day with fewer quests. For example, with two quests, slots 1 and 2 hold
			// real values and slots 3 and 4 hold the filler. With more than four quests the loop
			// keeps numbering past 4 and nothing is padded.
			if (i < 5)
			{
				for (; i < 5; i++)
				{
					eventObject.Params.AddParam("quest_category" + i, "none", AnalytictsType.NONE);
					eventObject.Params.AddParam("quest_id" + i, "none", AnalytictsType.NONE);
					eventObject.Params.AddParam("level_id" + i, 0L, AnalytictsType.NONE);
				}
			}
			// Only cur_bal1 holds a real balance (coins). cur_bal2 is sent as a constant 0L.
			eventObject.Params.AddParam("cur_bal1", (long) MonoSingleton<StorageController>.Instance.Progress.Coins, AnalytictsType.NONE);
			eventObject.Params.AddParam("cur_bal2", 0L, AnalytictsType.NONE);
			// booster_1 to booster_6 follow a fixed BoosterType order: Bomb5X2, Bomb2AndBomb3,
			// Bomb4, DynamiteAndLightning, Hammer, Swap. The other methods use the same order for
			// their numbered booster keys.
			eventObject.Params.AddParam("booster_1", (long) MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.Bomb5X2), AnalytictsType.NONE);
			eventObject.Params.AddParam("booster_2", (long) MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.Bomb2AndBomb3), AnalytictsType.NONE);
			eventObject.Params.AddParam("booster_3", (long) MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.Bomb4), AnalytictsType.NONE);
			eventObject.Params.AddParam("booster_4", (long) MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.DynamiteAndLightning), AnalytictsType.NONE);
			eventObject.Params.AddParam("booster_5", (long) MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.Hammer), AnalytictsType.NONE);
			eventObject.Params.AddParam("booster_6", (long) MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.Swap), AnalytictsType.NONE);
			eventObject.Params.AddParam("friends", FacebookActions.GetFacebookFriendsCount(), AnalytictsType.NONE);
			// Sends false when no IAP history is stored, so IsDepositor is only called on a
			// non-null history. This uses the AddParam overload that takes no type argument.
			eventObject.Params.AddParam("is_depositor", MonoSingleton<StorageController>.Instance.IAPHistory != null && MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor());
			MonoSingleton<AnalyticsController>.Instance.SendEvent(eventObject);
		}

		/// <summary>
		/// Reports a purchase together with currency and booster amounts before and after it.
		/// pre_cur1 and pre_boosters come from the caller. The post_ values are read from storage
		/// during this call, so they show whatever has been applied by the time it runs.
		/// </summary>
		public static void BuyIAP(IAPProduct iapProduct, int pre_cur1, int[] pre_boosters)
		{
			EventObject eventObject = new EventObject("Buy IAP", AnalytictsType.DORNERO);
			eventObject.Params.AddParam("purchase_name", iapProduct.Key, AnalytictsType.NONE);
			eventObject.Params.AddParam("price", (double) iapProduct.PriceUSD, AnalytictsType.NONE);
			// The source type, source id and item id are whatever IapController holds at this
			// moment; this method does not set them.
			eventObject.Params.AddParam("source_type_id", MonoSingleton<IapController>.Instance.CurrentSourceTypeID, AnalytictsType.NONE);
			eventObject.Params.AddParam("source_id", MonoSingleton<IapController>.Instance.CurrentSourceID, AnalytictsType.NONE);
			eventObject.Params.AddParam("item_id", MonoSingleton<IapController>.Instance.CurrentItemID, AnalytictsType.NONE);
			// Quest details are attached only when a level quest id is set and the purchase source
			// type is exactly "match3". In every other case the three keys still appear, holding
			// "none" and 0L.
			if (Match3Engine.LevelLoadController.QuestId != null && MonoSingleton<IapController>.Instance.CurrentSourceTypeID == "match3")
			{
				// The quest is looked up by its id string and dereferenced at once, so the id must
				// resolve to a known quest.
				eventObject.Params.AddParam("quest_category", MonoSingleton<QuestSystem>.Instance.GetQuestByName(Match3Engine.LevelLoadController.QuestId).AnimalAreaPack.Id,
					AnalytictsType.NONE);
				eventObject.Params.AddParam("quest", Match3Engine.LevelLoadController.QuestId, AnalytictsType.NONE);
				eventObject.Params.AddParam("level", Match3Engine.LevelLoadController.LevelNumber, AnalytictsType.NONE);
			}
			else
			{
				eventObject.Params.AddParam("quest_category","none", AnalytictsType.NONE);
				eventObject.Params.AddParam("quest","none", AnalytictsType.NONE);
				eventObject.Params.AddParam("level",0L, AnalytictsType.NONE);
			}
			// pre_boosters is indexed by each BoosterType cast to int, so the array must be long
			// enough for the largest of the six enum values.
			eventObject.Params.AddParam("pre_curr1", pre_cur1, AnalytictsType.NONE);
			eventObject.Params.AddParam("pre_boost1", pre_boosters[(int) BoosterType.Bomb5X2], AnalytictsType.NONE);
			eventObject.Params.AddParam("pre_boost2", pre_boosters[(int) BoosterType.Bomb2AndBomb3], AnalytictsType.NONE);
			eventObject.Params.AddParam("pre_boost3", pre_boosters[(int) BoosterType.Bomb4], AnalytictsType.NONE);
			eventObject.Params.AddParam("pre_boost4", pre_boosters[(int) BoosterType.DynamiteAndLightning], AnalytictsType.NONE);
			eventObject.Params.AddParam("pre_boost5", pre_boosters[(int) BoosterType.Hammer], AnalytictsType.NONE);
			eventObject.Params.AddParam("pre_boost6", pre_boosters[(int) BoosterType.Swap], AnalytictsType.NONE);
			// post_curr1 is passed as the raw coin value, while the post booster counts are cast
			// to long.
			eventObject.Params.AddParam("post_curr1", MonoSingleton<StorageController>.Instance.Progress.Coins, AnalytictsType.NONE);
			eventObject.Params.AddParam("post_boost1", (long)MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.Bomb5X2), AnalytictsType.NONE);
			eventObject.Params.AddParam("post_boost2", (long)MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.Bomb2AndBomb3), AnalytictsType.NONE);
			eventObject.Params.AddParam("post_boost3", (long)MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.Bomb4), AnalytictsType.NONE);
			eventObject.Params.AddParam("post_boost4", (long)MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.DynamiteAndLightning), AnalytictsType.NONE);
			eventObject.Params.AddParam("post_boost5", (long)MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.Hammer), AnalytictsType.NONE);
			eventObject.Params.AddParam("post_boost6", (long)MonoSingleton<StorageController>.Instance.Progress.GetBooster(BoosterType.Swap), AnalytictsType.NONE);
			// friendies is sent as a constant 0L.
			eventObject.Params.AddParam("friendies", 0L, AnalytictsType.NONE);
			MonoSingleton<AnalyticsController>.Instance.SendEvent(eventObject);
		}

		/// <summary>
		/// Reports the outcome of one level attempt, using values collected in
		/// LevelAttempsAnalyticsObject: versions, A/B group, goals, steps, booster use and
		/// purchases, coins and rewards.
		/// </summary>
		public static void LevelAttemps()
		{
			EventObject eventObject = new EventObject("level_attempts2",AnalytictsType.DORNERO);
			// The first block of identity keys matches the one sent by LevelSetup, except that the
			// type is sent here under type_id.
			eventObject.Params.AddParam("bundle_ver",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.bundleVersion, AnalytictsType.NONE);
			eventObject.Params.AddParam("level_ver",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.levelVersion, AnalytictsType.NONE);
			eventObject.Params.AddParam("abgroup",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.abGroupName, AnalytictsType.NONE);
			eventObject.Params.AddParam("is_tutorial",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.isTutorial, AnalytictsType.NONE);
			eventObject.Params.AddParam("type_id", (long) MonoSingleton<LevelAttempsAnalyticsObject>.Instance.match3Type, AnalytictsType.NONE);
			eventObject.Params.AddParam("quest_pack",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.questPackName, AnalytictsType.NONE);
			eventObject.Params.AddParam("quest_id",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.questName, AnalytictsType.NONE);
			eventObject.Params.AddParam("level_id",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.levelId, AnalytictsType.NONE);
			eventObject.Params.AddParam("hardc_level_id",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.levelGUID, AnalytictsType.NONE);

			// dynamic_mechanics is true when either of the first two goals has target id 16.
			// goals[0] is read with no count check, so the goal list must hold at least one entry.
			bool dynamicMechanick = false;

			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[0].TargetId == 16)
			{
				dynamicMechanick = true;
			}

			// With two or more goals, only the first two are reported. Any further goals are left
			// out.
			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals.Count > 1)
			{
				// A target-16 goal in second place is moved into slot 1. For example, goals [A
				// (target 5), B (target 16)] send B as goal_1/tiles_rec_1 and A as
				// goal_2/tiles_rec_2, and the flag is set to true.
				if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[1].TargetId == 16)
				{
					eventObject.Params.AddParam("goal_2", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[0].Need, AnalytictsType.NONE);
					eventObject.Params.AddParam("tiles_rec_2", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[0].CollectedTotal, AnalytictsType.NONE);

					eventObject.Params.AddParam("goal_1", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[1].Need, AnalytictsType.NONE);
					eventObject.Params.AddParam("tiles_rec_1", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[1].CollectedTotal, AnalytictsType.NONE);

					dynamicMechanick = true;
				}
				else
				{
					// Otherwise the goals keep their list order. A target-16 first goal was
					// already flagged above.
					eventObject.Params.AddParam("goal_1", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[0].Need, AnalytictsType.NONE);
					eventObject.Params.AddParam("tiles_rec_1", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[0].CollectedTotal, AnalytictsType.NONE);

					eventObject.Params.AddParam("goal_2", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[1].Need, AnalytictsType.NONE);
					eventObject.Params.AddParam("tiles_rec_2", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[1].CollectedTotal, AnalytictsType.NONE);
				}
			}
			else
			{
				// With a single goal, slot 2 is sent as 0L.
				eventObject.Params.AddParam("goal_1", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[0].Need, AnalytictsType.NONE);
				eventObject.Params.AddParam("tiles_rec_1", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.goals[0].CollectedTotal, AnalytictsType.NONE);

				eventObject.Params.AddParam("goal_2", 0L, AnalytictsType.NONE);
				eventObject.Params.AddParam("tiles_rec_2", 0L, AnalytictsType.NONE);
			}

			eventObject.Params.AddParam("dynamic_mechanics", dynamicMechanick, AnalytictsType.NONE);
			eventObject.Params.AddParam("steps_lim", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.stepsLimit, AnalytictsType.NONE);
			eventObject.Params.AddParam("adsteps", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.stepPurchasesCount, AnalytictsType.NONE);
			eventObject.Params.AddParam("unused_steps", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.unusedSteps, AnalytictsType.NONE);
			eventObject.Params.AddParam("x_booster", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.xBoosterCount, AnalytictsType.NONE);
			eventObject.Params.AddParam("completed",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.completed);
			eventObject.Params.AddParam("type_completed",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.challengeCompleted);
			// Booster use is added into two totals. The first four booster types go into
			// additioanlBoostersUsageCount, which is sent as boosts_beforelvl. Hammer and Swap go
			// into regularBoostersUsageCount, which is sent as boosts_onlvl.
			int regularBoostersUsageCount = 0;
			int additioanlBoostersUsageCount = 0;

			int tempUsage = 0;

			// tempUsage is reused for each lookup. A booster type with no entry is sent as 0 and
			// adds nothing to either total.
			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersUsage.TryGetValue(BoosterType.Bomb5X2, out tempUsage))
			{
				eventObject.Params.AddParam("booster_1", (long) tempUsage, AnalytictsType.NONE);
				additioanlBoostersUsageCount += tempUsage;
			}
			else
			{
				// The missing-key branches pass an int 0, while the found branches pass a long.
				eventObject.Params.AddParam("booster_1", 0, AnalytictsType.NONE);
			}

			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersUsage.TryGetValue(BoosterType.Bomb2AndBomb3, out tempUsage))
			{
				eventObject.Params.AddParam("booster_2", (long) tempUsage, AnalytictsType.NONE);
				additioanlBoostersUsageCount += tempUsage;
			}
			else
			{
				eventObject.Params.AddParam("booster_2", 0, AnalytictsType.NONE);
			}

			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersUsage.TryGetValue(BoosterType.Bomb4, out tempUsage))
			{
				eventObject.Params.AddParam("booster_3", (long) tempUsage, AnalytictsType.NONE);
				additioanlBoostersUsageCount += tempUsage;
			}
			else
			{
				eventObject.Params.AddParam("booster_3", 0, AnalytictsType.NONE);
			}

			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersUsage.TryGetValue(BoosterType.DynamiteAndLightning, out tempUsage))
			{
				eventObject.Params.AddParam("booster_4",(long) tempUsage, AnalytictsType.NONE);
				additioanlBoostersUsageCount += tempUsage;
			}
			else
			{
				eventObject.Params.AddParam("booster_4", 0, AnalytictsType.NONE);
			}

			// From Hammer on, usage counts go into the regular total instead of the additional
			// one.
			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersUsage.TryGetValue(BoosterType.Hammer, out tempUsage))
			{
				eventObject.Params.AddParam("booster_5", (long) tempUsage, AnalytictsType.NONE);
				regularBoostersUsageCount += tempUsage;
			}
			else
			{
				eventObject.Params.AddParam("booster_5", 0, AnalytictsType.NONE);
			}

			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersUsage.TryGetValue(BoosterType.Swap, out tempUsage))
			{
				eventObject.Params.AddParam("booster_6", (long) tempUsage, AnalytictsType.NONE);
				regularBoostersUsageCount += tempUsage;
			}
			else
			{
				eventObject.Params.AddParam("booster_6", 0, AnalytictsType.NONE);
			}

			// Example: Bomb4 used twice and Hammer used once gives boosts_beforelvl = 2 and
			// boosts_onlvl = 1.
			eventObject.Params.AddParam("boosts_onlvl", regularBoostersUsageCount, AnalytictsType.NONE);
			eventObject.Params.AddParam("boosts_beforelvl", additioanlBoostersUsageCount, AnalytictsType.NONE);
			eventObject.Params.AddParam("gold_value",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.coinsValue, AnalytictsType.NONE);
			eventObject.Params.AddParam("level_deposits",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.depositsCount, AnalytictsType.NONE);
			eventObject.Params.AddParam("coins_spent", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.coinsSpent, AnalytictsType.NONE);
			eventObject.Params.AddParam("new_depositor",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.newDepositor, AnalytictsType.NONE);
			eventObject.Params.AddParam("is_depositor", MonoSingleton<StorageController>.Instance.IAPHistory != null && MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor());
			eventObject.Params.AddParam("gross",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.gross, AnalytictsType.NONE);
			eventObject.Params.AddParam("curr1_received", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.currencyReward, AnalytictsType.NONE);
			// Bought boosters are reported one key per type, with 0 for a type that has no entry.
			// Unlike usage, they are not summed.
			int tempBoosters;
			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersBought.TryGetValue(BoosterType.Bomb5X2, out tempBoosters))
			{
				eventObject.Params.AddParam("booster_add1", tempBoosters, AnalytictsType.NONE);
			}
			else
			{
				eventObject.Params.AddParam("booster_add1", 0, AnalytictsType.NONE);
			}

			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersBought.TryGetValue(BoosterType.Bomb2AndBomb3, out tempBoosters))
			{
				eventObject.Params.AddParam("booster_add2", tempBoosters, AnalytictsType.NONE);
			}
			else
			{
				eventObject.Params.AddParam("booster_add2", 0, AnalytictsType.NONE);
			}

			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersBought.TryGetValue(BoosterType.Bomb4, out tempBoosters))
			{
				eventObject.Params.AddParam("booster_add3", tempBoosters, AnalytictsType.NONE);
			}
			else
			{
				eventObject.Params.AddParam("booster_add3", 0, AnalytictsType.NONE);
			}

			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersBought.TryGetValue(BoosterType.DynamiteAndLightning, out tempBoosters))
			{
				eventObject.Params.AddParam("booster_add4", tempBoosters, AnalytictsType.NONE);
			}
			else
			{
				eventObject.Params.AddParam("booster_add4", 0, AnalytictsType.NONE);
			}

			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersBought.TryGetValue(BoosterType.Hammer, out tempBoosters))
			{
				eventObject.Params.AddParam("booster_add5", tempBoosters, AnalytictsType.NONE);
			}
			else
			{
				eventObject.Params.AddParam("booster_add5", 0, AnalytictsType.NONE);
			}

			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.boostersBought.TryGetValue(BoosterType.Swap, out tempBoosters))
			{
				eventObject.Params.AddParam("booster_add6", tempBoosters, AnalytictsType.NONE);
			}
			else
			{
				eventObject.Params.AddParam("booster_add6", 0, AnalytictsType.NONE);
			}
			// booster_add7 carries NoobHelpId only when isNoobHelpShowed is zero or more; a
			// negative value sends 0L. popup_helper below sends the raw isNoobHelpShowed value in
			// both cases.
			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.isNoobHelpShowed >= 0)
			{
				eventObject.Params.AddParam("booster_add7", (long) MonoSingleton<LevelAttempsAnalyticsObject>.Instance.NoobHelpId, AnalytictsType.NONE);
			}
			else
			{
				eventObject.Params.AddParam("booster_add7", 0L, AnalytictsType.NONE);
			}
			eventObject.Params.AddParam("popup_helper",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.isNoobHelpShowed, AnalytictsType.NONE);

			MonoSingleton<AnalyticsController>.Instance.SendEvent(eventObject);
		}


		/// <summary>
		/// Reports how a level is configured, using the same LevelAttempsAnalyticsObject. That
		/// object must already be filled for the current level.
		/// </summary>
		public static void LevelSetup()
		{
			EventObject eventObject = new EventObject("level_setup",AnalytictsType.DORNERO);

			eventObject.Params.AddParam("bundle_ver",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.bundleVersion, AnalytictsType.NONE);
			eventObject.Params.AddParam("level_ver",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.levelVersion, AnalytictsType.NONE);
			eventObject.Params.AddParam("abgroup",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.abGroupName, AnalytictsType.NONE);
			eventObject.Params.AddParam("is_tutorial",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.isTutorial, AnalytictsType.NONE);
			// Here the match-3 type goes under the key type, and type_id is set further down.
			eventObject.Params.AddParam("type", (long)MonoSingleton<LevelAttempsAnalyticsObject>.Instance.match3Type, AnalytictsType.NONE);
			eventObject.Params.AddParam("quest_pack",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.questPackName, AnalytictsType.NONE);
			eventObject.Params.AddParam("quest_id",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.questName, AnalytictsType.NONE);
			eventObject.Params.AddParam("level_id",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.levelId, AnalytictsType.NONE);
			eventObject.Params.AddParam("x_booster_speed",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.xBoosterSpeed, AnalytictsType.NONE);
			eventObject.Params.AddParam("steps_lim",MonoSingleton<LevelAttempsAnalyticsObject>.Instance.stepsLimit, AnalytictsType.NONE);
			// type_id carries the level's quest id only for the Additional match-3 type; any other
			// type sends "none".
			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.match3Type == Match3Engine.Match3Type.Additional)
			{
				eventObject.Params.AddParam("type_id", Match3Engine.LevelLoadController.QuestId, AnalytictsType.NONE);
			}
			else
			{
				eventObject.Params.AddParam("type_id", "none", AnalytictsType.NONE);
			}
			// Tile ratio keys 0 to 5 map to ratio1 to ratio6, shifted by one, so key 0 becomes
			// ratio1. A key that is not present sends 0. Keys 6 to 9 and any key above 10 are not
			// reported.
			for (int i = 0; i < 6; i++)
			{
				if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.tilesRatio.ContainsKey(i))
				{
					eventObject.Params.AddParam("ratio" + (i+1), MonoSingleton<LevelAttempsAnalyticsObject>.Instance.tilesRatio[i], AnalytictsType.NONE);
				}
				else
				{
					eventObject.Params.AddParam("ratio" + (i+1), 0, AnalytictsType.NONE);
				}
			}
			// ratio7 is taken from key 10, not key 6, and is 0L when that key is not present.
			if (MonoSingleton<LevelAttempsAnalyticsObject>.Instance.tilesRatio.ContainsKey(10))
			{
				eventObject.Params.AddParam("ratio7", MonoSingleton<LevelAttempsAnalyticsObject>.Instance.tilesRatio[10], AnalytictsType.NONE);
			}
			else
			{
				eventObject.Params.AddParam("ratio7", 0L, AnalytictsType.NONE);
			}

			// Sent at once. Values added to the shared object after this call are not included in
			// this event.
			MonoSingleton<AnalyticsController>.Instance.SendEvent(eventObject);
		}

	}
}
