/*
 * Editor chip bomb marker: when destroyed, it sets its slot's chip entry to -1 and resets the
 * slot's exploidType to 0.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CreatorChipBomb : CreatorItem
    {
        protected override void OnDestroy()
        {
            CreatorFieldAssistant.main.field.chips[Slot.Slot.x, Slot.Slot.y] = -1;
            Slot.exploidType = 0;
        }
    }
}
