/*
 * Pooled list of training item cards keyed by item key, filled with either all trainings or one
 * animal type's trainings. Locked items are never shown.
 */
using System.Collections.Generic;

namespace Training
{
    public class UITrainingItemContainer : UIContainerWithPool<UITrainingItem, TrainingItem>
    {
        protected override string GetKey(TrainingItem origin)
        {
            return origin.key;
        }

        public void UpdateContainer()
        {
            Clear();
            var items = TrainingController.Instance.trainingItems;
            // The list overload does not clear, so each public refresh clears first.
            UpdateContainer(items);
        }

        public void UpdateContainer(AnimalType animalType)
        {
            Clear();
            var items = TrainingController.Instance.GetTrainingItems(animalType);
            // An animal type with no trainings leaves the container empty.
            if (items != null && items.Count > 0)
            {
                UpdateContainer(items);
            }
        }

        public void UpdateContainer(List<TrainingItem> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item.currentStatus != Shop.Status.locked)
                {
                    if (!Contains(item))
                    {
                        Add(item);
                    }

                    var container = GetByOrigin(item);
                    // Linked back to this container on every pass, including cards that were
                    // already present.
                    container.parentContainer = this;
                }
            }
        }
    }
}
