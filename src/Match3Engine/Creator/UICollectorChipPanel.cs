/*
 * Editor panel that edits one of the level's three collect goals, chosen by taskType. SetToField
 * turns the count and color fields into a Goal1, Goal2 or Goal3 on FieldData, and SetFromField
 * fills the fields from that goal or blanks them. Each instance touches only its own goal slot, so
 * three panels with different taskType values cover all three goals.
 */
using TMPro;
using UnityEngine;

namespace Match3Engine.Creator
{
    public class UICollectorChipPanel : UITaskPanel
    {
        public enum CollectTaskType
        {
            First = 0,
            Second = 1,
            Third = 2
        }
        public CollectTaskType taskType;
        public TMP_InputField countInputField;
        public TMP_InputField colorInputField;
        public override void SetToField(Match3Level.FieldData data)
        {
            base.SetToField(data);
            try
            {
                // Blank or non-numeric count becomes 0, which clears the selected goal below
                // instead of failing.
                int.TryParse(countInputField.text, out int count);
                // Color is parsed only when count is nonzero; with count 10 and unparseable color
                // text, int.Parse throws, the catch absorbs it, and the goal stays unchanged.
                int color = count == 0 ? 0 : int.Parse(colorInputField.text);
                switch (taskType)
                {
                    case CollectTaskType.First:
                        // A zero count means no goal, so the slot is set to null instead of
                        // holding a zero-count goal.
                        if (count == 0)
                        {
                            data.goal1 = null;
                            break;
                        }
                        data.goal1 = new Match3Level.Goal1()
                        {
                            colorId = color,
                            count = count
                        };
                        break;
                    case CollectTaskType.Second:
                        if (count == 0)
                        {
                            data.goal2 = null;
                            break;
                        }
                        data.goal2 = new Match3Level.Goal2()
                        {
                            colorId = color,
                            count = count
                        };
                        break;
                    case CollectTaskType.Third:
                        if (count == 0)
                        {
                            data.goal3 = null;
                            break;
                        }
                        data.goal3 = new Match3Level.Goal3()
                        {
                            colorId = color,
                            count = count
                        };
                        break;
                    // A taskType outside the three named values writes nothing.
                    default:
                        break;
                }

            }
            catch
            {

            }
        }

        public override void SetFromField(Match3Level.FieldData data)
        {
            base.SetFromField(data);
            switch (taskType)
            {
                case CollectTaskType.First:
                    if (data.goal1 == null)
                    {
                        colorInputField.text = string.Empty;
                        countInputField.text = string.Empty;
                        // When the goal is absent, the method returns after blanking both fields;
                        // the other two cases follow the same pattern.
                        return;
                    }
                    colorInputField.text = data.goal1.colorId.ToString();
                    countInputField.text = data.goal1.count.ToString();
                    break;
                case CollectTaskType.Second:
                    if (data.goal2 == null)
                    {
                        colorInputField.text = string.Empty;
                        countInputField.text = string.Empty;
                        return;
                    }
                    colorInputField.text = data.goal2.colorId.ToString();
                    countInputField.text = data.goal2.count.ToString();
                    break;
                case CollectTaskType.Third:
                    if (data.goal3 == null)
                    {
                        colorInputField.text = string.Empty;
                        countInputField.text = string.Empty;
                        return;
                    }
                    colorInputField.text = data.goal3.colorId.ToString();
                    countInputField.text = data.goal3.count.ToString();
                    break;
                default:
                    break;
            }

        }
    }
}
