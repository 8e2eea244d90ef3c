/*
 * Wrapper around a slot that caches its positions and collider. Values are refreshed from the slot
 * while it exists, and the last known values remain after it is destroyed. The parameterless
 * constructor makes a wrapper with no slot, whose positions stay zero.
 */
using UnityEngine;

namespace Match3Engine
{
    public class SceneSlot
    {
        Slot slot;
        Vector3 slotWorldPosition;
        Vector3 slotPosition;
        Collider2D collider;

        public SceneSlot(Slot _slot)
        {
            slot = _slot;
        }

        /// <summary>
        /// For creating virtual slot 
        /// </summary>
        public SceneSlot() { }

        public Slot Slot
        {
            get
            {
                return slot;
            }

            set
            {
                slot = value;
            }
        }

        /// <summary>
        /// Returns the slot's position passed through FieldCamera.WorldToScreenPoint, so the result
        /// is in screen space.
        /// </summary>
        public Vector3 SlotWorldPosition
        {
            get
            {
                if (slot)
                    slotWorldPosition = FieldCamera.WorldToScreenPoint(slot.transform.position);
                return slotWorldPosition;
            }
        }

        public Vector3 SlotPosition
        {
            get
            {
                if (slot)
                    slotPosition = slot.transform.position;
                return slotPosition;
            }
        }

        /// <summary>
        /// The collider is fetched once and fetched again only if the cached one is gone and the
        /// slot still exists.
        /// </summary>
        public Collider2D Collider
        {
            get
            {
                if (!collider && slot)
                    collider = slot.GetComponent<Collider2D>();
                return collider;
            }
        }
    }
}
