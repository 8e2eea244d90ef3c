/*
 * Pooled row of animal-type tabs for training. UpdateContainer builds one tab per AnimalType value
 * and locks tabs that have no training item. Choosing a tab highlights it, resets the other
 * unlocked tabs and fills the item container with that type's trainings.
 */
using System;

namespace Training
{
    public class UITraingTypeContainer : UIContainerWithPool<UITrainingType, TrainingType>
    {
        public UITrainingItemContainer itemContainer;

        protected override string GetKey(TrainingType origin)
        {
            return origin.animalType.ToString();
        }

        public void OnChoise(AnimalType animalType, UITrainingType trainingType)
        {
            trainingType.SelectedState = true;

            foreach (var item in GetAllItems())
            {
                // Locked tabs receive false here, which leaves their sprite unchanged and keeps
                // them locked.
                if (item.Key != animalType.ToString())
                {
                    item.Value.DefaultState = !item.Value.LockedState;
                }
            }

            itemContainer.UpdateContainer(animalType);
        }

        public void UpdateContainer()
        {
            Clear();

            var values = Enum.GetValues(typeof(AnimalType));
            foreach (AnimalType item in values)
            {
                var trainingType = new TrainingType
                {
                    animalType = item
                };

                if (!Contains(trainingType))
                {
                    Add(trainingType);
                }

                var container = GetByOrigin(trainingType);
                container.parentContainer = this;

                // Only tabs with no items are given a state here; tabs with items keep whatever
                // state they already had.
                var tItem = TrainingController.Instance.trainingItems.Find(x => x.animalType == item);

                if (tItem == null)
                {
                    container.LockedState = true;
                }
            }
        }
    }
}
