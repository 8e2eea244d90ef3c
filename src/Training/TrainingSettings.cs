/*
 * Configures training mode: whether it is on, which quest makes it available, the trainings, and
 * the intro name that TryShowFUE loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Training
{   
    [CreateAssetMenu(menuName = "Training/Settings")]
    public class TrainingSettings : ScriptableObject
    {
        public bool isOn;

        public string questIDToUnlockTraining;

        public List<TrainingItem> trainings = new List<TrainingItem>();
        public bool useDifferentGroups;

        public string trainingFUEName = "open_training";
    }
}
