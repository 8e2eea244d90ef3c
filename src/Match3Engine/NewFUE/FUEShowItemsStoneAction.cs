/*
 * Feeds its FUESearchStonesStepData into FUEShowItemsAction, which points one cloned item at each
 * listed position.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsStoneAction : FUEShowItemsAction
    {
        [SerializeField]
        protected FUESearchStonesStepData data;

        public override FUEBaseStepData GetActionData() => data;
    }
}
