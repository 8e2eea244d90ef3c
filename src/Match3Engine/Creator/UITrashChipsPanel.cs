/*
 * Goal panel for trash pieces, stored as FieldData.nuts, whose three integer inputs are written
 * before a save and shown after a load.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
    public class UITrashChipsPanel : UITaskPanel
    {
        public TMP_InputField changeInputField;
        public TMP_InputField maxInputField;
        public TMP_InputField levelInputField;
        
        public override void SetToField(Match3Level.FieldData data)
        {
            base.SetToField(data);
            // Parse failures are swallowed, so a blank input skips the update and keeps the
            // previous nuts value.
            try
            {
                int changeValue = int.Parse(changeInputField.text);
                int maxValue = int.Parse(maxInputField.text);
                int levelValue = int.Parse(levelInputField.text);
                // All three values must be non-zero; any zero leaves data.nuts as it was.
                if (changeValue == 0 || maxValue == 0 || levelValue == 0)
                {
                    return;
                }

                // The input named changeInputField supplies chance.
                data.nuts = new Match3Level.Nuts()
                {
                    chance = changeValue,
                    level = levelValue,
                    max = maxValue
                };
            }
            catch (Exception e)
            {

            }
        }

        public override void SetFromField(Match3Level.FieldData data)
        {
            base.SetFromField(data);
            // Without nuts data the inputs are blanked, so values from the previous level do not
            // remain.
            if (data.nuts == null)
            {
                changeInputField.text = string.Empty;
                maxInputField.text = string.Empty;
                levelInputField.text = string.Empty;
                return;
            }
            changeInputField.text = data.nuts.chance.ToString();
            maxInputField.text = data.nuts.max.ToString();
            levelInputField.text = data.nuts.level.ToString();
        }
    }
}
