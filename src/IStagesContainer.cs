/*
 * Supplies action stages into a ref list, or returns a single stage by name.
 */
using Assets.Scripts.Cutscene;
using System.Collections.Generic;
using UnityEngine;

public interface IStagesContainer
{
    void GetActionStages(ref List<ActionStage> stages);

    ActionStage GetStageByName(string stageName);
}
