/*
 * Toggles the locked flag of the transporter line segment under a clicked editor cell. It reads
 * the cell's entry in the editor's transporterLines grid, flips its locked value, and copies the
 * result to the CreatorTransporterLine found under the slot stored in that entry, which then
 * recolors itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
    public class TransporterLineLocked : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            int transp = FieldAssistant.main.GetTransporters(slot.Slot.x, slot.Slot.y);
            Field field = FieldAssistant.main.field;

            CreatorFieldAssistant.TransportLine[,] transpLines = CreatorFieldAssistant.main.transporterLines;

            bool isLocked = transpLines[slot.Slot.x, slot.Slot.y].locked;
            int currId = transpLines[slot.Slot.x, slot.Slot.y].id;
            Slot currSlot = transpLines[slot.Slot.x, slot.Slot.y].slot;

            // Only cells that have a transporter and a line id above 0 are handled; any other
            // click just sets Ischanged.
            if (transp > 0 && currId > 0)
            {
                CreatorTransporterLine transpL = currSlot.GetComponentInChildren<CreatorTransporterLine>();
                switch (creatorActionType)
                {
                    case CreatorActionType.Toggle:
                        transpLines[slot.Slot.x, slot.Slot.y].locked = SetTransporterLocked(isLocked);
                        break;
                    case CreatorActionType.Add:
                        transpLines[slot.Slot.x, slot.Slot.y].locked = SetTransporterLocked(isLocked);
                        break;
                    case CreatorActionType.Remove:
                        transpLines[slot.Slot.x, slot.Slot.y].locked = SetTransporterLocked(isLocked);
                        break;
                }
                // The visual takes its Locked value from the grid entry and recolors to match it.
                transpL.Locked = transpLines[slot.Slot.x, slot.Slot.y].locked;
                transpL.SetColor(transpL.Locked);
            }
        }

        /// <summary>
        /// Returns the negation of its argument: true gives false and false gives true.
        /// </summary>
        private bool SetTransporterLocked(bool lineLocked)
        {
            bool isLocked;
            isLocked = (lineLocked ? false : true);
            return isLocked;
        }
    }
}
