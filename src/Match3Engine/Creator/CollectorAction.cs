/*
 * Places or removes a collector on an editor slot. It keeps the field's collectors grid, where 1
 * means present, in step with a spawned Collector object. DoAction reads the grid to resolve
 * Toggle, then SetCollector checks the placement rules before changing anything.
 */
using UnityEngine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class CollectorAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            var cSlot    = slot.Slot;
            var field    = FieldAssistant.main.field;
            var hasHole = field.collectors[cSlot.x, cSlot.y] == 1;

            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    SetCollector(!hasHole, slot);
                    break;

                case CreatorActionType.Add:
                    SetCollector(true, slot);
                    break;

                case CreatorActionType.Remove:
                    SetCollector(false, slot);
                    break;
            }
        }

        public void SetCollector(bool value, CreatorSlot slot)
        {
            var cSlot    = slot.Slot;
            var field    = FieldAssistant.main.field;
            // Cells that are not slots in the field, or that hold water, never get a collector.
            if (!field.GetSlot(cSlot.x, cSlot.y) || field.GetWater(cSlot.x, cSlot.y)) return;
            var hasHole = field.collectors[cSlot.x, cSlot.y] == 1;
            if (value)
            {
                if (hasHole) return;

                // A collector is only placed when the neighbour at y - 1 is missing or has water,
                // so a cell with an ordinary slot at that position is refused.
                if (field.GetSlot(cSlot.x, cSlot.y - 1) && !field.GetWater(cSlot.x, cSlot.y - 1))
                {
                    return;
                }

                field.collectors[cSlot.x, cSlot.y] = 1;
                var go = ContentAssistant.main.GetItem("Collector");
                go.transform.position = cSlot.transform.position;
                go.name               = "Collector_" + cSlot.x + "x" + cSlot.y;
                go.transform.parent   = cSlot.transform;
                var collector = go.GetComponent<Collector>();
                collector.slot = cSlot;
                cSlot.SetCollector(collector);
                collector.Initialize();
            }
            else
            {
                if (!hasHole) return;

                field.collectors[cSlot.x, cSlot.y] = 0;
                var collector = cSlot.GetComponentInChildren<Collector>();
                if (collector)
                {
                    Object.Destroy(collector.gameObject);
                }
            }
            // Reached only when the state actually changes, since each refusal above returns
            // first; isExitPoint then mirrors the requested value.
            slot.isExitPoint = value;
        }
    }
}
