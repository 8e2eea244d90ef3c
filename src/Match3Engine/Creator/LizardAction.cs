/*
 * Places or removes a lizard hole on an editor slot. It keeps the field's lizard grid of flags in
 * step with a spawned object carrying a LizardHole component. DoAction resolves Toggle from the
 * grid and calls SetLizard, which does nothing when the cell is already in the requested state.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class LizardAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;
        /// <summary>
        /// Picks the prefab and name suffix and becomes the hole's colour; any negative id uses the
        /// prefab named Lizard0.
        /// </summary>
        public int               lizardId;
        public bool              lizardPlus;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            var hasLizard = FieldAssistant.main.field.lizard[slot.Slot.x, slot.Slot.y];

            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    Debug.Log("Toogle action, hasLizard " + hasLizard + " ");
                    SetLizard(!hasLizard, slot);
                    break;

                case CreatorActionType.Add:
                    Debug.Log("Add action");
                    SetLizard(true, slot);
                    break;

                case CreatorActionType.Remove:
                    Debug.Log("Remove action");
                    SetLizard(false, slot);
                    break;
            }
        }

        public void SetLizard(bool value, CreatorSlot slot)
        {
            var cSlot    = slot.Slot;
            var field    = FieldAssistant.main.field;
            var hasLizard    = field.lizard[slot.Slot.x, slot.Slot.y];

            Debug.Log("Set lizard,  value" + value + ", hasLizard "+hasLizard+" ");

            if (value)
            {
                if (hasLizard) return;

                Debug.Log("Put lizard ");

                field.lizard[slot.Slot.x, slot.Slot.y] = true;

                // For lizardId -1 the prefab is Lizard0 and a cell at 2,5 is named Lizard0_2x5;
                // for id 3 the names are Lizard3 and Lizard3_2x5.
                var go = ContentAssistant.main.GetItem("Lizard" + (lizardId < 0 ? "0" : "" + lizardId));
                go.transform.position = cSlot.transform.position;
                go.name               = "Lizard" + (lizardId < 0 ? "0" : "" + lizardId) + "_" + slot.Slot.x + "x" + slot.Slot.y;
                go.transform.parent   = cSlot.transform;
                // The component is added to the spawned object and then read back to set its slot,
                // colour and plus flag.
                go.AddComponent<LizardHole>();
                var p = go.GetComponent<LizardHole>();
                Debug.Log("Slot" + cSlot);
                p.slot  = cSlot;
                p.color = lizardId;
                p.plus  = lizardPlus;
                // Only id -1 draws the sprite black; every other id, including other negatives,
                // draws it white.
                p.gameObject.GetComponent<SpriteRenderer>().color = lizardId != -1 ? Color.white : Color.black;
                return;
            }


            Debug.Log("Delete lizard ");
            if (!hasLizard) return;

            field.lizard[slot.Slot.x, slot.Slot.y] = false;

            var h = cSlot.GetComponentInChildren<LizardHole>();
            if (h)
            {
                Object.Destroy(h.gameObject);
            }
        }
    }
}
