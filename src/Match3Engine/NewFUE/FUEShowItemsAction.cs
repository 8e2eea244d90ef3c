/*
 * Base class for tutorial steps that point at several board items. It disables the HUD buttons and
 * all colliders, then clones one template item for each target position and opens the popup. Each
 * subclass supplies its own serialized step data through GetActionData.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class FUEShowItemsAction : FUEAction
    {
        protected FUESearchStepData data;
        [SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();

            SetAllColliders(false);

            // Reads the subclass's data through the virtual getter, so this field is set only once
            // PlayAction runs; ShowAdditionalItems depends on it.
            data = GetActionData() as FUESearchStepData;
            ShowAdditionalItems();
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            yield break;
        }

        protected override void ShowAdditionalItems()
        {
            if (data.additionalItems.Count > 0)
            {
                // Only the first configured item is used as a template: three positions give three
                // clones, and an empty list gives none.
                AdditionalItem additionalItem = data.additionalItems[0];
                var positions = data.GetPositions();

                for (int i = 0; i < positions.Count; i++)
                {
                    AdditionalItem item = additionalItem.CreateItem();
                    additionalItems.Add(item);
                    Vector3 translatedPos = FieldCamera.WorldToScreenPoint(positions[i]);

                    item.transform.position = translatedPos;
                    item.transform.localEulerAngles = data.arrowRotation;
                    item.GetComponent<RectTransform>().pivot = data.arrowPivot;
                }
            }
        }

        public override FUECondition GetActionFinishCondition() => condition;
    }
}
