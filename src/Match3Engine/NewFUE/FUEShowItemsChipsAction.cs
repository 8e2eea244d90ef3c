/*
 * Feeds its FUESearchByChipStepData into FUEShowItemsAction, which points one cloned item at each
 * listed position.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsChipsAction : FUEShowItemsAction
    {
        [SerializeField]
        protected FUESearchByChipStepData data;

        public override FUEBaseStepData GetActionData() => data;
    }
}
