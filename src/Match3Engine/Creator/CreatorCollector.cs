/*
 * Editor marker for a collector on a slot. It fetches and caches the Collector component on first
 * access. When destroyed, it sets the slot's collectors entry to 0 and clears the slot's
 * isExitPoint flag.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CreatorCollector : CreatorItem
    {
        private Collector m_Collector;
        public Collector Collector
        {
            get
            {
                if(m_Collector == null)
                {
                    m_Collector = GetComponent<Collector>();
                }
                return m_Collector;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FieldAssistant.main.field.collectors[Slot.Slot.x, Slot.Slot.y] = 0;
            Slot.isExitPoint = false;
            Destroy(gameObject);
        }
    }
}
