/*
 * Edits the energy, move and time limits held in LevelLoadController.currLevelBalance;
 * UICreatorWindow calls SetToField before a save and SetFromField after a load.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
    public class UILevelPanel : MonoBehaviour
    {
        public TMP_InputField energyField;
        public TMP_InputField movesField;
        public TMP_InputField timeField;
        
        public void SetToField()
        {
            // Any parse failure, such as an empty input, is caught and ignored, leaving the
            // balance unchanged.
            try
            {
                int energyValue = int.Parse(energyField.text);
                int movesValue = int.Parse(movesField.text);
                int timeValue = int.Parse(timeField.text);
                // A level needs a move limit or a time limit; with both zero nothing is written,
                // not even energy.
                if (movesValue == 0 && timeValue == 0)
                {
                    return;
                }

                // Time takes priority: moves 20 with time 60 stores steps 0 and time 60, because
                // the second check then sees moves as 0.
                if (timeValue > 0)
                {
                    movesValue = 0;
                }

                if (movesValue > 0)
                {
                    timeValue = 0;
                }

                LevelLoadController.currLevelBalance.capacity = energyValue;
                LevelLoadController.currLevelBalance.steps = movesValue;
                LevelLoadController.currLevelBalance.time = timeValue;
            }
            catch (Exception e)
            {

            }
        }

        public void SetFromField()
        {
            // Empty inputs show that no level data is loaded, rather than stale values from
            // earlier.
            if (CreatorFieldAssistant.main.fieldData == null
                || LevelLoadController.currLevelBalance == null)
            {
                energyField.text = string.Empty;
                movesField.text = string.Empty;
                timeField.text = string.Empty;
                return;
            }
            energyField.text = LevelLoadController.currLevelBalance.capacity.ToString();
            movesField.text = LevelLoadController.currLevelBalance.steps.ToString();
            timeField.text = LevelLoadController.currLevelBalance.time.ToString();
        }

    }
}
