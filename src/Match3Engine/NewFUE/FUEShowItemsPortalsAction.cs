/*
 * Feeds its FUESearchPortalsStepData into FUEShowItemsAction, which points one cloned item at each
 * listed position.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsPortalsAction : FUEShowItemsAction
    {
        [SerializeField]
        protected FUESearchPortalsStepData data;

        public override FUEBaseStepData GetActionData() => data;
    }
}
