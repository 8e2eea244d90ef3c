/*
 * Asset describing one animal training: its key, animal type, authored status, cutscene, and an
 * upgradable progress track with one price per step. The item plays levels, buys progress steps
 * and plays its cutscene. Its runtime status and cutscene state live in non-serialized fields that
 * TrainingData saves and restores.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Training
{
    [CreateAssetMenu(menuName = "Training/Training Item")]
    public class TrainingItem : ScriptableObject
    {
        public string key;

        public string animalName;
        
        public AnimalType animalType;

        public Shop.Status status;

        public string cutsceneName;
        
        public Transform iconPrefab;

        public UpgradableItemWithPrice upgrade;

        [HideInInspector]
        public List<ConditionNode> conditions = new List<ConditionNode>();

        [System.NonSerialized]
        public Shop.Status currentStatus = Shop.Status.locked;

        [System.NonSerialized] 
        public CutsceneState cutsceneState = CutsceneState.Start;

        public Price GetCurrentPrice()
        {
            // prices is indexed by the number of steps already taken: with three prices, progress
            // 0 to 2 returns that step's price and progress 3 returns null.
            if (upgrade.upgrade.currentProgress < upgrade.prices.Count)
            {
                var price = upgrade.prices[upgrade.upgrade.currentProgress];
                return price;
            }

            return null;
        }

        public virtual void PlayCutSceneAction()
        {
            if (cutsceneState == CutsceneState.Start)
            {
                ActionManager.Instance.ReadFromScriptableObject("Training/Cutscenes", cutsceneName, new Assets.Scripts.Quests.Quest(), true);
                ActionManager.Instance.Start();
                // Because the state becomes Finished right after the cutscene starts, later
                // presses do nothing.
                cutsceneState = CutsceneState.Finished;
            }
        }

        public virtual void PlayAction()
        {
            UnityEngine.Events.UnityAction onPlay = null;

            // The callback records this item as the controller's current item, so
            // TryIncreaseCurrentTrainingItemProgress later credits it.
            onPlay = () =>
            {
                TrainingController.Instance.currentTrainingItem = this;
                onPlay = null;
            };
            upgrade.upgrade.PlayLevel(onPlay);
        }

        public virtual void BuyAction()
        {
            var price = GetCurrentPrice();
            if (price != null)
            {
                upgrade.upgrade.TryIncreaseProgressByBuy(price);
            }
        }
    }    
}
