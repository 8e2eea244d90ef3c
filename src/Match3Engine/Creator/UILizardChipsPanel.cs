/*
 * Goal panel for lizard pieces that copies four integer inputs into FieldData.lizardSettings
 * before a save and shows them again after a load.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
    public class UILizardChipsPanel : UITaskPanel
    {
        public TMP_InputField totalInputField;
        public TMP_InputField bornMovesInputField;
        public TMP_InputField rebornMovesInputField;
        public TMP_InputField maxInputField;

        public override void SetToField(Match3Level.FieldData data)
        {
            base.SetToField(data);
            // An empty or non-numeric input throws inside the try and is ignored, so data keeps
            // whatever lizardSettings it already had.
            try
            {
                int totalValue = int.Parse(totalInputField.text);
                int bornMovesValue = int.Parse(bornMovesInputField.text);
                int rebornMovesValue = int.Parse(rebornMovesInputField.text);
                int maxValue = int.Parse(maxInputField.text);
                // A zero total or a zero max leaves the settings untouched, while the born and
                // reborn move counts may be zero.
                if (totalValue == 0 || maxValue == 0)
                {
                    return;
                }

                // Each save replaces the old settings object with a new one rather than updating
                // it in place.
                data.lizardSettings = new Match3Level.LizardSettings()
                {
                    lizardLevelTarget = totalValue, 
                    bornMovesCount = bornMovesValue,
                    reBornMovesCount = rebornMovesValue,
                    maxOnField = maxValue
                };
            }
            catch (Exception e)
            {

            }
        }

        public override void SetFromField(Match3Level.FieldData data)
        {
            base.SetFromField(data);
            // With no settings the inputs are cleared, so a level without lizards shows blank
            // fields instead of values left from the previously loaded level.
            if (data.lizardSettings == null)
            {
                totalInputField.text = string.Empty;
                bornMovesInputField.text = string.Empty;
                rebornMovesInputField.text = string.Empty;
                maxInputField.text = string.Empty;
                return;
            }
            totalInputField.text = data.lizardSettings.lizardLevelTarget.ToString();
            bornMovesInputField.text = data.lizardSettings.bornMovesCount.ToString();
            rebornMovesInputField.text = data.lizardSettings.reBornMovesCount.ToString();
            maxInputField.text = data.lizardSettings.maxOnField.ToString();
        }
    }
}
