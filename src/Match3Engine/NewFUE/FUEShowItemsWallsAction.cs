/*
 * Feeds its FUESearchWallsStepData into FUEShowItemsAction, which points one cloned item at each
 * listed position.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsWallsAction : FUEShowItemsAction
    {
        [SerializeField]
        protected FUESearchWallsStepData data;

        public override FUEBaseStepData GetActionData() => data;
    }
}
