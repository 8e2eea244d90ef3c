/*
 * Base for tutorial actions tied to particular slots. PlayAction first puts the configured chip
 * types into given cells. InitSlots turns the data's grid coordinates into SceneSlot wrappers for
 * a center slot, a near slot and the slots the player may use. Subclasses must call InitSlots
 * before they use those fields or the helpers that read them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine;
using Match3Engine.Creator;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class FUEBaseSlotAction : FUEAction
    {
        [SerializeField]
        protected FUESlotStepData data;

        protected SceneSlot centerSlot;
        protected SceneSlot nearSlot;
        protected List<SceneSlot> availSlots;

        /// <summary>
        /// A grid cell and the chip type to place there when the action starts.
        /// </summary>
        [Serializable]
        public class ReplaceChip
        {
            public int x;
            public int y;
            public Constants.ChipType chipType;
        }
        [SerializeField]
        protected List<ReplaceChip> replaceChips = new List<ReplaceChip>();

        /// <summary>
        /// For each entry the existing chip is hidden and a new one is created at the slot's
        /// position. A missing slot only logs a warning and the loop continues. The coroutine ends
        /// without waiting.
        /// </summary>
        public override IEnumerator PlayAction()
        {
            if (replaceChips != null)
            {
                foreach (var replaceChip in replaceChips)
                {
                    Slot slot = FieldAssistant.main.GetSlot(replaceChip.x, replaceChip.y);
                    if (slot != null)
                    {
                        Chip chip = slot.GetChip();
                        if (chip != null)
                            chip.HideChip();
                        Chip newChip = ChipCreator.GetChip(replaceChip.chipType, slot.transform.position);
                        slot.SetChip(newChip);
                    }
                    else Debug.LogWarning("Not found slot " + replaceChip.x + " " + replaceChip.y);
                }
            }
            yield break;
        }

        #region Base slots logic
        /// <summary>
        /// Matches slot coordinates exactly against the vector's components and returns null when
        /// no slot matches.
        /// </summary>
        protected virtual Slot FindSlot(Vector2 position)
        {
            return FieldAssistant.main.allSlots.Find(slot => slot.x == position.x && slot.y == position.y);
        }

        protected virtual void InitSlots()
        {
            // The center and near wrappers are made even when no slot is found, since SceneSlot
            // accepts a null slot. Allowed slots that are not found are dropped, so availSlots can
            // be shorter than the data list.
            Slot center = FindSlot(data.centerSlot);
            Slot near = FindSlot(data.nearSlot);
            centerSlot = new SceneSlot(center);
            nearSlot = new SceneSlot(near);
            availSlots = new List<SceneSlot>();
            for (int i = 0; i < data.availSlots.Count; i++)
            {
                Slot slot = FindSlot(data.availSlots[i]);
                if (slot)
                {
                    SceneSlot sceneSlot = new SceneSlot(slot);
                    availSlots.Add(sceneSlot);
                }
            }
        }

        protected virtual void SetAvailColliders(bool state)
        {
            for (int i = 0; i < availSlots.Count; i++)
            {
                availSlots[i].Collider.enabled = state;
            }
        }

        /// <summary>
        /// Midpoint of the two slots. For example, (0,0,0) and (1,0,0) give (0.5,0,0).
        /// </summary>
        protected virtual Vector3 GetCenterOfSwap()
        {
            return (centerSlot.SlotPosition + nearSlot.SlotPosition) * 0.5f;
        }

        /// <summary>
        /// Returns 90° on z when either slot is missing or the two are in different rows, and 0°
        /// when they share a row.
        /// </summary>
        protected virtual Vector3 GetArrowRotation()
        {
            if (!centerSlot.Slot || !nearSlot.Slot)
                return new Vector3(0f, 0f, 90f);

            return centerSlot.Slot.y != nearSlot.Slot.y ? new Vector3(0f, 0f, 90f) : new Vector3(0f, 0f, 0f);
        }
        #endregion
    }

}
