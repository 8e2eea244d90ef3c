/*
 * Feeds its FUESearchItemsImmovableStepData into FUEShowItemsAction, which points one cloned item
 * at each listed position.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsImmovableAction : FUEShowItemsAction
    {
        [SerializeField]
        protected FUESearchItemsImmovableStepData data;

        public override FUEBaseStepData GetActionData() => data;
    }
}
