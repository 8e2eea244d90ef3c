/*
 * Feeds its FUESearchBushesStepData into FUEShowItemsAction, which points one cloned item at each
 * listed position.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsBerriesBushesAction : FUEShowItemsAction
    {
        [SerializeField]
        protected FUESearchBushesStepData data;

        public override FUEBaseStepData GetActionData() => data;
    }
}
