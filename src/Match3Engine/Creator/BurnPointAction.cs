/*
 * Sets or clears the burn-point marker on an existing editor slot and marks the field as changed.
 * It keeps the slot's isBurnPoint flag and its marker object in step.
 */
using UnityEngine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class BurnPointAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            // при любый действиях - мы изменяем филд, даже при бездействии(считаем что так будет проще)
            if (!slot.exist)
            {
                return;
            }

            CreatorFieldAssistant.main.Ischanged = true;

            switch (creatorActionType)
            {
                case CreatorActionType.Add:
                    slot.isBurnPoint = true;
                    slot.CreateBurnPoint();
                    break;

                case CreatorActionType.Remove:
                    slot.isBurnPoint = false;
                    slot.DestroyBurnPoint();
                    break;

                // Toggle flips the flag first, then acts on the new value. When it turns on, any
                // existing marker is destroyed before a new one is created; when it turns off, the
                // marker is only destroyed.
                case CreatorActionType.Toggle:
                    slot.isBurnPoint = !slot.isBurnPoint;
                    if (slot.isBurnPoint)
                    {
                        slot.DestroyBurnPoint();
                        slot.CreateBurnPoint();
                    }
                    else
                    {
                        slot.DestroyBurnPoint();
                    }
                    break;
            }
        }
    }
}
