/*
 * Feeds its FUESearchLawnmoverStepData into FUEShowItemsAction, which points one cloned item at
 * each listed position.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsLawnmoversAction : FUEShowItemsAction
    {
        [SerializeField]
        protected FUESearchLawnmoverStepData data;

        public override FUEBaseStepData GetActionData() => data;
    }
}
