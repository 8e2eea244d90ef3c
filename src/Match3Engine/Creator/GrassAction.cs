/*
 * Raises the jelly level of a field cell by one per click and removes the jelly once the level
 * passes the number of sprites. It keeps the field's jellies grid and the Jelly object in step.
 */
using UnityEngine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class GrassAction : BaseCreatorAction
    {
        public int level = 1;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            var field = FieldAssistant.main.field;
            var x = slot.Slot.x;
            var y = slot.Slot.y;

            // Cells that are not slots in the field are left untouched, though the field has
            // already been marked as changed.
            if (!field.slots[x, y])
            {
                return;
            }

            var jellyLevel = field.jellies[x, y];

            // создаем новый слой
            if (jellyLevel == 0)
            {
                jellyLevel++;
                field.jellies[x, y] = jellyLevel;
                var go = ContentAssistant.main.GetItem("Jelly");
                go.transform.position = slot.Slot.transform.position;
                go.name               = "Jelly_" + x + "x" + y;
                go.transform.parent   = slot.Slot.transform;
                var jelly = go.GetComponent<Jelly>();
                jelly.level = jellyLevel;
                jelly.slot  = slot.Slot;
                jelly.Initialize();
            }

            // увелиичиваем или уничтожаем(если слои закончились)
            else
            {
                jellyLevel++;
                field.jellies[x, y] = jellyLevel;
                var jelly  = slot.GetComponentInChildren<Jelly>();
                var length = jelly.sprites.Length;
                jelly.level = jellyLevel;
                // With three sprites, clicks give levels 1, 2 and 3; the fourth makes 4 > 3, so
                // the object is destroyed at once and the grid entry returns to 0.
                if (jellyLevel > length)
                {
                    Object.DestroyImmediate(jelly.gameObject);
                    field.jellies[x, y] = 0;
                }
                else
                {
                    jelly.Initialize();
                }
            }
        }
    }
}
