/*
 * Adds, removes or toggles water on a clicked editor cell. DoAction reads the cell's current state
 * and calls SetWater with the wanted value. SetWater updates field.water, spawns or destroys the
 * Water object under the slot, keeps FieldAssistant.main.allWaters in step with it, and then
 * reinitializes every registered Water.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
    public class WaterAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            bool hasWater;
            hasWater = FieldAssistant.main.GetWater(slot.Slot.x, slot.Slot.y);

            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    SetWater(!hasWater, slot);
                    break;
                case CreatorActionType.Add:
                    SetWater(true, slot);
                    break;
                case CreatorActionType.Remove:
                    SetWater(false, slot);
                    break;
            }
        }

        /// <summary>
        /// Reads the state again from the field, so it also works when called directly. An add
        /// where water exists, or a remove where none exists, returns before anything changes,
        /// including the reinitialize loop.
        /// </summary>
        public void SetWater(bool value, CreatorSlot slot)
        {
            Slot poorSlot = slot.Slot;
            Field field = FieldAssistant.main.field;
            bool hasWater = field.GetWater(slot.Slot.x, slot.Slot.y);

            if (value)
            {
                if (hasWater) return;

                field.water[poorSlot.x, poorSlot.y] = true;

                GameObject waterObj = ContentAssistant.main.GetItem("Water");
                waterObj.transform.position = poorSlot.transform.position;

                waterObj.name = "Water_" + poorSlot.x + "x" + poorSlot.y;
                waterObj.transform.parent = poorSlot.transform;

                Water waterObjScr = waterObj.GetComponent<Water>();
                waterObjScr.slot = poorSlot;
                // Registered in allWaters so that the loop below and the removal path can reach
                // it.
                FieldAssistant.main.allWaters.Add(waterObjScr);
            }
            else
            {
                if (!hasWater) return;

                field.water[poorSlot.x, poorSlot.y] = false;

                // Removed from the list before the null check; the object is destroyed only if a
                // child Water was found.
                Water waterObjScr = poorSlot.GetComponentInChildren<Water>();
                FieldAssistant.main.allWaters.Remove(waterObjScr);

                if (waterObjScr)
                {
                    Destroy(waterObjScr.gameObject);
                }
            }

            // Runs after every real add or remove and calls Initialize on all registered waters,
            // not just the one that changed.
            foreach (Water waterItem in FieldAssistant.main.allWaters)
            {
                waterItem.Initialize();
            }
        }
    }
}
