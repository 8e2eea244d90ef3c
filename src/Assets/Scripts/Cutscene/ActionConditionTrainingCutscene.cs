/*
 * Cutscene condition that passes while the training item with trainingItemKey is in the expected
 * cutsceneState. Update refreshes the item, and GetState checks it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Training;

namespace Assets.Scripts.Cutscene
{
    public class ActionConditionTrainingCutscene : ActionConditionBase
    {
        public string trainingItemKey;
        public CutsceneState cutsceneState;
    
        /// <summary>
        /// This field is rebuilt by every Update through a lookup by key.
        /// </summary>
        [NonSerialized]
        public TrainingItem trainingItem;
    
        public override void Update()
        {
            base.Update();
            trainingItem = TrainingController.Instance.trainingItems.Find(x => x.key == trainingItemKey);
        }

        public override bool GetState()
        {
            // A key with no matching item fails the condition.
            return trainingItem != null && trainingItem.cutsceneState == cutsceneState;
        }
    }
}
