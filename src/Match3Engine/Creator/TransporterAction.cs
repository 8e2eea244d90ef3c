/*
 * Places or removes a transporter on an editor slot. It keeps the field's transporters grid, the
 * shared allTransporters list and the spawned Transporter object in step. DoAction resolves Toggle
 * from the current count, where 0 or below means none, and SetTransporter does the work. Removal
 * also tears down the whole transporter line the cell belongs to. When the state changes, every
 * registered transporter is initialised again.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class TransporterAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            var hasTransporter = FieldAssistant.main.GetTransporters(slot.Slot.x, slot.Slot.y);

            CreatorFieldAssistant.main.Ischanged = true;

            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    Debug.Log("Toogle action, hasTransporter " + hasTransporter + " ");
                    SetTransporter(hasTransporter <= 0, slot);
                    break;

                case CreatorActionType.Add:
                    Debug.Log("Add action");
                    SetTransporter(true, slot);
                    break;

                case CreatorActionType.Remove:
                    Debug.Log("Remove action");
                    SetTransporter(false, slot);
                    break;
            }
        }

        public void SetTransporter(bool value, CreatorSlot slot)
        {
            var cSlot    = slot.Slot;
            var field    = FieldAssistant.main.field;
            var hasTransporter    = field.GetTransporters(slot.Slot.x, slot.Slot.y);

            Debug.Log("Set transporter,  value" + value + ", hasTransporter "+hasTransporter+" ");

            if (value)
            {
                // Placing on a cell that already has a transporter returns before anything
                // changes, including the re-initialisation at the end.
                if (hasTransporter > 0) return;

                field.transporters[slot.Slot.x, slot.Slot.y] = 1;

                var go = ContentAssistant.main.GetItem("Transporter");
                go.transform.position = cSlot.transform.position;
                go.name               = "Transporter_" + slot.Slot.x + "x" + slot.Slot.y;
                go.transform.parent   = cSlot.transform;
                var p = go.GetComponent<Transporter>();
                Debug.Log("Slot" + cSlot);
                p.slot = cSlot;
                // Registering in allTransporters lets the loop at the end initialise the new
                // transporter along with the others.
                FieldAssistant.main.allTransporters.Add(p);
            }
            else
            {
                if (hasTransporter <= 0) return;

                var transporters = CreatorFieldAssistant.main.transporterLines;
                var lineId       = transporters[cSlot.x, cSlot.y].id;

                // A line id of 0 means the cell belongs to no line; for id n, entry n - 1 of
                // LineIdSteps is reset.
                if (lineId > 0)
                {
                    if (lineId - 1 >= 0)
                        TransporterLinesCore.Init.LineIdSteps[lineId - 1] = 0;
                    // Scans the whole grid and clears every cell carrying the same line id,
                    // destroying its line marker, so removing one transporter dismantles its full
                    // line.
                    for (var x = 0; x < field.width; x++)
                    {
                        for (var y = 0; y < field.height; y++)
                        {
                            if (transporters[x, y].id != lineId) continue;
                            var           cSlot1         = transporters[x, y].slot;
                            CreatorTransporterLine hasLine = cSlot1.GetComponentInChildren<CreatorTransporterLine>();
                            transporters[x, y] = new CreatorFieldAssistant.TransportLine(0, 0, null, false);
                            Object.Destroy(hasLine.gameObject);
                        }
                    }
                }

                field.transporters[slot.Slot.x, slot.Slot.y] = 0;

                var h = cSlot.GetComponentInChildren<Transporter>();

                // The transporter leaves the shared list before its object is destroyed, so the
                // loop below no longer initialises it.
                FieldAssistant.main.allTransporters.Remove(h);
                if (h)
                {
                    Object.Destroy(h.gameObject);
                }
            }

            foreach (var tr in FieldAssistant.main.allTransporters)
            {
                tr.Initialize();
            }
        }
    }
}
