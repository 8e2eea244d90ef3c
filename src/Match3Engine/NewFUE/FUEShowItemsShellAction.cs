/*
 * Feeds its FUESearchShellStepData into FUEShowItemsAction, which points one cloned item at each
 * listed position.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsShellAction : FUEShowItemsAction
    {
        [SerializeField]
        protected FUESearchShellStepData data;

        public override FUEBaseStepData GetActionData() => data;
    }
}
