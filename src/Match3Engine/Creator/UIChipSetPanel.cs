/*
 * Editor panel that maps child UIChipPanel probabilities to the level's fruit list and back,
 * matching entries by casting each panel's colorType to the int fruit num.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Match3Engine;
using static Match3Engine.Constants;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class UIChipSetPanel : UITaskPanel
    {
        public override void SetToField(Match3Level.FieldData data)
        {
            base.SetToField(data);
            UIChipPanel[] panels = GetComponentsInChildren<UIChipPanel>();
            List<Match3Level.Fruit> fruits = new List<Match3Level.Fruit>();
            for (int i = 0; i < panels.Length; i++)
            {
                // Blank or non-numeric text gives 0 from TryParse, so that panel is skipped; for
                // example, probabilities 5, blank and 0 produce one Fruit.
                int.TryParse(panels[i].probabilityInputField.text, out int probability);
                int type = (int)panels[i].colorType;
                if (probability > 0)
                {
                    fruits.Add(new Match3Level.Fruit()
                    {
                        num = type,
                        probability = probability,
                    });
                }
            }
            data.fruits = fruits.ToArray();
        }
        public override void SetFromField(Match3Level.FieldData data)
        {
            base.SetFromField(data);
            if (data.fruits == null)
            {
                // With no fruit list, the panels keep their current text.
                return;
            }
            UIChipPanel[] panels = GetComponentsInChildren<UIChipPanel>();
            foreach (UIChipPanel panel in panels)
                panel.probabilityInputField.text = "0";
            foreach (Match3Level.Fruit fruit in data.fruits)
            {
                // A fruit whose num matches no panel is ignored; if two panels share a type, only
                // the first one found is filled.
                UIChipPanel target = panels.FirstOrDefault(p => (int)p.colorType == fruit.num);
                if (target != null)
                    target.probabilityInputField.text = fruit.probability.ToString();
            }
        }
    }
}
