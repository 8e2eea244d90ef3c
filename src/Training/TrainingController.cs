/*
 * Singleton holding the training items from the asset-bundle settings, plus the mode's runtime
 * flags. Init loads the settings, then copies each listed training into trainingItems with its
 * authored status; TrainingData later overwrites progress and status from saves. During play it
 * credits level completions to the current item and unlocks items by key or by conditions. It also
 * makes the mode available on a chosen quest and opens the training intro window.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Match3Engine;
using UnityEngine;

namespace Training
{
    public class TrainingController : MonoSingleton<TrainingController>
    {
        public TrainingSettings settings;

        public List<TrainingItem> trainingItems = new List<TrainingItem>();

        public bool isAvailable;

        public bool isOn;

        public bool isTrainingFUEWatched;

        public TrainingItem currentTrainingItem;

        protected override void Init()
        {
            base.Init();
            // Settings must load first because InitItems reads settings.trainings.
            InitSettings();
            InitItems();
        }

        private void InitSettings()
        {
            settings = MonoSingleton<AssetBundlesLoader>.Instance.GetTrainingSettings();
			isOn = settings.isOn;
        }

        private void InitItems()
        {
            for(int i = 0; i < settings.trainings.Count; i++)
            {
                var training = settings.trainings[i];
                // An asset listed twice is added only once. Items are shared asset references, so
                // the status set here lives on the asset object itself.
                if (!trainingItems.Contains(training))
                {
                    training.currentStatus = training.status;
                    trainingItems.Add(training);
                }
            }

        }

        public List<TrainingItem> GetTrainingItems(AnimalType animalType)
        {
            var items = trainingItems.FindAll(x => x.animalType == animalType);
            return items;
        }

        public void TryIncreaseCurrentTrainingItemProgress()
        {
            // Uses the type and quest id of the level just loaded; nothing happens while no item
            // has been set by PlayAction.
            var type = LevelLoadController.Match3Type;
            var questId = LevelLoadController.QuestId;

            if (currentTrainingItem)
            {
                currentTrainingItem.upgrade.upgrade.TryIncreaseProgressByLevelComplete(type, questId);
            }
        }

        void SetTrainingItemStatus(string key, Shop.Status status)
        {
            // Unknown keys are ignored, and with duplicate keys only the first match changes.
            var item = trainingItems.Find(x => x.key == key);
            if (item)
            {
                item.currentStatus = status;
            }
        }

        public void UnlockTrainingItem(string key)
        {
            SetTrainingItemStatus(key, Shop.Status.unlocked);
        }

        public void CheckItemsConditions()
        {
            for (int i = 0; i < trainingItems.Count; i++)
            {
                var item = trainingItems[i];
                for(int j = 0; j < item.conditions.Count;j++)
                {
                    // Any one condition that holds unlocks the item. Nothing here locks an item
                    // again, and items without conditions keep their status.
                    var condition = item.conditions[j].GetCondition();
                    condition.Update();
                    bool state = condition.GetState();
                    if (state)
                    {
                        item.currentStatus = Shop.Status.unlocked;
                    }
                }
            }
        }

        public void TryUnlockTraining(string questKey)
        {
            // Only the configured quest makes the mode available, and nothing here turns
            // availability off.
            if (questKey == settings.questIDToUnlockTraining
                && !isAvailable)
            {
                isAvailable = true;
            }
        }

        public void TryShowFUE()
        {
            // The watched flag is not set here, so the window opens on each call until
            // isTrainingFUEWatched becomes true, for instance from saved data.
            if (!isTrainingFUEWatched && isAvailable)
            {
                var fue = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
                fue.OpenWindow();
                fue.LoadFUE(settings.trainingFUEName);
            }
        }

        public void RepairTrainingItems()
        {
            var additionalMatch3Levels = MonoSingleton<GameController>.Instance.GetProgress().additionalMatch3Levels;
            for (int i = 0; i < additionalMatch3Levels.Count; i++)
            {
                var data = additionalMatch3Levels[i];
                for (int j = 0; j < settings.trainings.Count; j++)
                {
                    var training = settings.trainings[j];                    
                    // Each saved additional level whose type and key match a training sets that
                    // training's progress to its l value; a later match overwrites an earlier one.
                    if (training.upgrade.upgrade.match3Type == data.t 
                        && training.upgrade.upgrade.match3TypeKey == data.key)
                    {
                        training.upgrade.upgrade.currentProgress = data.l;
                    }
                }
            }
        }
    }
}
