/*
 * Base class for editor markers that sit under a CreatorSlot; subclasses use Slot to find their
 * grid cell when they are destroyed.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public abstract class CreatorItem : MonoBehaviour
    {
        private CreatorSlot m_Slot;
        public CreatorSlot Slot
        {
            get
            {
                return m_Slot;
            }
        }
        protected virtual void Start()
        {
            // The owning slot is looked up once here, so Slot stays null until Start has run.
            m_Slot = GetComponentInParent<CreatorSlot>();
        }
        protected virtual void OnDestroy()
        {

        }
    }
}
