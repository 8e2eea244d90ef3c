/*
 * Editor panel that moves jam settings between three text fields and the level's FieldData:
 * SetToField parses them into a new Jam, and SetFromField writes the stored values back or blanks
 * the fields.
 */
using TMPro;
using UnityEngine;

namespace Match3Engine.Creator
{
    public class UICarryChipPanel : UITaskPanel
    {
        public TMP_InputField changeInputField;
        public TMP_InputField maxInputField;
        public TMP_InputField totalInputField;

        public override void SetToField(Match3Level.FieldData data)
        {
            base.SetToField(data);
            try
            {
                int change = int.Parse(changeInputField.text);
                int max = int.Parse(maxInputField.text);
                int total = int.Parse(totalInputField.text);
                // A zero in any field returns early and leaves any existing data.jam as it was;
                // non-numeric text makes int.Parse throw, and the catch absorbs it with the same
                // result.
                if (change == 0 || max == 0 || total == 0) return;
                data.jam = new Match3Level.Jam()
                {
                    chance = change,
                    total = total,
                    max = max
                };
            }
            catch
            {

            }
        }

        public override void SetFromField(Match3Level.FieldData data)
        {
            base.SetFromField(data);
            if (data.jam == null)
            {
                changeInputField.text = string.Empty;
                maxInputField.text = string.Empty;
                totalInputField.text = string.Empty;
                return;
            }
            changeInputField.text = data.jam.chance.ToString();
            maxInputField.text = data.jam.max.ToString();
            totalInputField.text = data.jam.total.ToString();
        }
    }
}
