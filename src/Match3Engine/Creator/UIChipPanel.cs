/*
 * Holds one chip type's color and probability fields, read by the chip-set panel.
 */
using Match3Engine.Creator;
using TMPro;
using UnityEngine;

namespace Match3Engine.Creator
{
    public class UIChipPanel : MonoBehaviour
    {
        public TMP_InputField colorInputField;
        public TMP_InputField probabilityInputField;
        public Constants.ChipType colorType;
    }
}
