/*
 * Save record for training mode. Apply pushes the saved flags and each entry's progress, status
 * and cutscene state onto the controller's items. Update copies them back into the record, and
 * Apply needs trainingItems already filled by the controller's Init.
 */
using System;
using System.Collections.Generic;
using Training;

[Serializable]
public class TrainingData : BaseData
{
    [Serializable]
    public class STraining
    {
        public string key;
        public Shop.Status status;
        public int progress;
        public CutsceneState cutsceneState;
    }

    public bool isAvailable;
    public bool isTrainingFUEWatched;

    public List<STraining> trainings = new List<STraining>();
    
    public override void Apply()
    {
        TrainingController.Instance.isAvailable = isAvailable;
        TrainingController.Instance.isTrainingFUEWatched = isTrainingFUEWatched;

        for (int i = 0; i < trainings.Count; i++)
        {
            var training = trainings[i];
            // Saved entries whose key matches no loaded item are skipped.
            var trainingItem = TrainingController.Instance.trainingItems.Find(x => x.key == training.key);
            if (trainingItem)
            {
                trainingItem.upgrade.upgrade.currentProgress = training.progress;
                trainingItem.currentStatus = training.status;
                trainingItem.cutsceneState = training.cutsceneState;
            }
        }
    }

    public override void Update()
    {
        isAvailable = TrainingController.Instance.isAvailable;
        isTrainingFUEWatched = TrainingController.Instance.isTrainingFUEWatched;

        var items = TrainingController.Instance.trainingItems;
        for(int i = 0; i < items.Count; i++)
        {
            var item = items[i];
            // Existing entries are always refreshed, but a new entry is added only once the item
            // is no longer locked. A still-locked item therefore has no entry and keeps its
            // authored status on the next load.
            var data = trainings.Find(x => x.key == item.key);

            if (data != null)
            {
                data.progress = item.upgrade.upgrade.currentProgress;
                data.status = item.currentStatus;
                data.cutsceneState = item.cutsceneState;
            }
            else
            {
                STraining t = new STraining();
                t.key = item.key;
                t.progress = item.upgrade.upgrade.currentProgress;
                t.status = item.currentStatus;
                t.cutsceneState = item.cutsceneState;

                if (t.status != Shop.Status.locked)
                {
                    trainings.Add(t);
                }
            }
        }
    }
}
