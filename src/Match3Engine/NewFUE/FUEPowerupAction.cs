/*
 * Sets up the board for tutorial actions that teach a power-up move. PlayAction puts the chips
 * listed in replaceChips into their slots. InitSlots turns the serialized grid positions into
 * SceneSlot wrappers for the center slot, its neighbour and the slots that may be tapped.
 * Subclasses must call InitSlots before SetAvailColliders, GetArrowRotation or GetCenterOfSwap,
 * because those methods read the wrapped slots.
 */
using Match3Engine.Creator;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class FUEPowerupAction : FUEAction
    {
        /// <summary>
        /// One board edit: the chip type to place at grid column x, row y.
        /// </summary>
        [System.Serializable]
        public class ReplaceChip
        {
            public int x;
            public int y;
            public Constants.ChipType chipType;
        }

        public Vector2 centerSlotPos;
        public Vector2 nearSlotPos;
        public List<Vector2> availSlotsPos;

        protected SceneSlot centerSlot;
        protected SceneSlot nearSlot;
        protected List<SceneSlot> availSlots;

        [SerializeField]
        protected List<ReplaceChip> replaceChips;

        public override IEnumerator PlayAction()
        {
            // Every edit runs before the first yield, so a caller that yields on this coroutine
            // gets a finished board. A missing slot only logs a warning, and the loop moves on to
            // the next entry.
            if (replaceChips != null)
            {
                foreach (var replaceChip in replaceChips)
                {
                    var slot = FieldAssistant.main.GetSlot(replaceChip.x, replaceChip.y);
                    if (slot != null)
                    {
                        var chip = slot.GetChip();
                        if (chip != null)
                        {
                            chip.HideChip();
                        }

                        var ch = ChipCreator.GetChip(replaceChip.chipType, new Vector3(replaceChip.x, replaceChip.y));
                        slot.SetChip(ch);
                    }
                    else
                        Debug.LogWarning("Not found slot " + replaceChip.x + " " + replaceChip.y);
                }
            }
            yield break;
        }

        /// <summary>
        /// Searches every slot in turn, comparing the integer grid coordinates with the vector's
        /// components, and gives null when none matches.
        /// </summary>
        protected virtual Slot FindSlot(Vector2 position)
        {
            return FieldAssistant.main.allSlots.Find(slot => slot.x == position.x && slot.y == position.y);
        }

        protected virtual void InitSlots()
        {
            Slot customCenterSlot = FindSlot(centerSlotPos);
            Slot customNearSlot = FindSlot(nearSlotPos);

            centerSlot = new SceneSlot(customCenterSlot);
            nearSlot = new SceneSlot(customNearSlot);

            // A null availSlotsPos gives an empty list, and positions with no slot are skipped
            // rather than stored.
            availSlots = new List<SceneSlot>();
            for (int i = 0; availSlotsPos != null && i < availSlotsPos.Count; i++)
            {
                Slot availSlot = FindSlot(availSlotsPos[i]);
                if (availSlot)
                {
                    SceneSlot sceneSlot = new SceneSlot(availSlot);
                    availSlots.Add(sceneSlot);
                }
            }

            if (replaceChips == null) replaceChips = new List<ReplaceChip>();
        }

        protected virtual void SetAvailColliders(bool state)
        {
            for (int i = 0; i < availSlots.Count; i++)
            {
                availSlots[i].Collider.enabled = state;
            }
        }

        /// <summary>
        /// A vertical pair or a missing slot gives 90 degrees around z, and a pair in the same row
        /// gives 0: center (3,4) with near (3,5) gives 90, and with near (4,4) gives 0.
        /// </summary>
        protected virtual Vector3 GetArrowRotation()
        {
            if (!centerSlot.Slot || !nearSlot.Slot)
            {
                return new Vector3(0, 0, 90);
            }

            return centerSlot.Slot.y != nearSlot.Slot.y ? new Vector3(0, 0, 90) : new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Midpoint of the two world positions, e.g. (1,2,0) and (1,3,0) give (1,2.5,0).
        /// </summary>
        protected virtual Vector3 GetCenterOfSwap()
        {
            return (centerSlot.SlotWorldPosition + nearSlot.SlotWorldPosition) * 0.5f;
        }
    }
}
