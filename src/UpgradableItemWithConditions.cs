/*
 * A ScriptableObject that combines an upgrade, its price list and a list of conditions. IsReady
 * reports whether the upgrade is available.
 */
using System;
using Assets.Scripts.Cutscene;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class UpgradableItemWithConditions : ScriptableObject
{

    public UpgradableItem upgrade;
    public List<Price> prices;

    [HideInInspector]
    public List<ConditionNode> conditions = new List<ConditionNode>();

    /// <summary>
    /// Updates each condition in list order and returns false at the first one that is not true.
    /// Later conditions are then left without an update. An empty list returns true.
    /// </summary>
    public bool IsReady()
    {
        for (int i = 0; i < conditions.Count; i ++)
        {
            ConditionNode parentNode = conditions[i];
            ActionConditionBase action = parentNode.GetCondition();
            action.Update();

            if (action.GetState() != true)
            {
                return false;
            }
        }

        return true;
    }
}
