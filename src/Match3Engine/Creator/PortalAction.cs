/*
 * Cycles the portal state of an editor slot on Toggle, the only handled mode. The field's portals
 * grid moves from 0 to 1 to -1 and back to 0. The portal object under the cell is created,
 * replaced or removed to match.
 */
using UnityEngine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class PortalAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            var hasPortal = FieldAssistant.main.field.portals[slot.Slot.x, slot.Slot.y];

            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    Debug.Log("Toogle action, hasPortal " + hasPortal + " ");
                    // A value of 0 means no portal, so only then is a new one placed; any other
                    // value goes through the removal branch.
                    SetPortal(hasPortal == 0, slot, hasPortal);
                    break;
            }
        }

        public void SetPortal(bool value, CreatorSlot slot, int hasPortal)
        {
            var cSlot = slot.Slot;
            var field = FieldAssistant.main.field;
            if (value)
            {
                field.portals[slot.Slot.x, slot.Slot.y] = 1;
                var go = ContentAssistant.main.GetItem("Portal");
                go.name               = "Portal_" + cSlot.x + "x" + cSlot.y;
                go.transform.position = cSlot.transform.position;
                go.transform.SetParent(cSlot.transform);
                var p = go.GetComponent<Portal>();
                cSlot.SetPortal(p);
                p.slot = cSlot;
                // The portal's id is read back from the grid, so a newly placed portal gets 1.
                p.id   = field.portals[cSlot.x, cSlot.y];
                p.Initialize();
            }
            else
            {
                var h = cSlot.GetComponentInChildren<Portal>();
                if (h)
                {
                    Object.Destroy(h.gameObject);
                }

                // A portal with a positive value is swapped for one with -1, and a value of -1 or
                // below is cleared to 0; for example, 1 becomes -1, then -1 becomes 0.
                if (hasPortal > 0)
                {
                    field.portals[slot.Slot.x, slot.Slot.y] = -1;
                    var go = ContentAssistant.main.GetItem("Portal");
                    go.name               = "Portal_" + cSlot.x + "x" + cSlot.y;
                    go.transform.position = cSlot.transform.position;
                    go.transform.SetParent(cSlot.transform);
                    var p = go.GetComponent<Portal>();
                    cSlot.SetPortal(p);
                    p.slot = cSlot;
                    p.id   = field.portals[cSlot.x, cSlot.y];
                    p.Initialize();
                }
                else
                {
                    field.portals[slot.Slot.x, slot.Slot.y] = 0;
                }
            }
        }
    }
}
