/*
 * Places the tutorial items created by the base class on the line from a UI target to the popup,
 * and turns each one to face the popup.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class FUEShowUIAction : FUEAction
    {
        protected BoosterType BoosterType = BoosterType.NONE;

        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();
            for (int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem additionalItem = additionalItems[i];
                var search = GetActionData() as FUESearchItemStepData;
                // When BoosterType is set, the target is that booster's position. Example: a
                // target at (0,0) and a popup at (10,0) put the item at (1.5,0), and delta (-10,0)
                // gives 180+180 degrees, so the item's x axis faces the popup.
                var targetPos = BoosterType != BoosterType.NONE ? search.GetPosition(BoosterType) : search.GetPosition();

                var targetPosition = FUEController.fueInProgress.popup.transform.position;
                Vector3 delta = (Vector3)targetPos - targetPosition;

                additionalItem.transform.position = Vector3.Lerp(targetPos, targetPosition, 0.15f);
                additionalItem.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg + 180);
            }
        }
    }
}
