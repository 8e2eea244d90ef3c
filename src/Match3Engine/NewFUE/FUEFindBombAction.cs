/*
 * Waits until a bomb with the configured radius and chip id is on the field and the session can
 * wait and is playing. It then masks that bomb's slot, shows the popup above or below it depending
 * on its row, and enables only that slot's collider so it is the single clickable cell. The step
 * finishes on a move.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEFindBombAction : FUEPowerupAction
    {
        [SerializeField]
        protected FUESearchByChipStepData data;

        public int bombRadius;

        [SerializeField]
        protected FUEWaitUntilMoveCondition condition;

        protected bool inTask = false;

        public override IEnumerator PlayAction()
        {
            // After every wait the loop runs a fresh pass, so the bomb, idle and playing checks
            // all hold together before breaking. When playing, it also waits while inTask is set.
            while (true)
            {
                if (!GetPumpkinPowerup())
                {
                    yield return new WaitUntil(() => GetPumpkinPowerup());
                }

                yield return new WaitUntil(() => SessionAssistant.main.CanIWait());

                if (!SessionAssistant.main.isPlaying)
                {
                    yield return new WaitUntil(() => SessionAssistant.main.isPlaying);
                }
                else
                {
                    if (!inTask) break;
                    else yield return new WaitWhile(() => inTask);
                }
            }

            inTask = true;
            SetAllColliders(false);
            Bomb pumpkin = GetPumpkinPowerup();

            // Looks the bomb up again and waits if it has gone, so the newest matching bomb is
            // used.
            yield return new WaitUntil(() => (pumpkin = GetPumpkinPowerup()) != null);

            centerSlot = new SceneSlot(pumpkin.GetChip().parentSlot.slot);

            Vector3 position = centerSlot.SlotWorldPosition;
            float scale = data.GetScale();

            ShowMask(data.maskProperties, position, 0f, 1f, 2f * scale, scale, 1f);

            // Bombs in the lower half use the second shown position, and others use the first. For
            // example, with height 8, rows 0 to 3 use index 1.
            if (centerSlot.Slot && centerSlot.Slot.y < FieldAssistant.height / 2)
            {
                ShowPopup(data.popupShownPositions[1], data.popupHidePositions, data.popupTextKey);
            }
            else
            {
                ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            }

            //Set collider for pumpkin to click on
            centerSlot.Collider.enabled = true;
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }

        /// <summary>
        /// Returns the first cached bomb whose radius and chip id both match, or null when the
        /// cache is null or nothing matches.
        /// </summary>
        protected virtual Bomb GetPumpkinPowerup()
        {
            List<MonoBehaviour> cachedPumpkins = FieldAssistant.main.GetCachedItems(typeof(Bomb));
            if (cachedPumpkins == null) return null;
            foreach (Bomb pumpkin in cachedPumpkins)
            {
                if (pumpkin.Radius == bombRadius && pumpkin.GetChip().id == data.idChip)
                {
                    return pumpkin;
                }
            }
            return null;
        }
    }
}
