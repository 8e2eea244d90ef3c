/*
 * Loads a named action asset through the asset-bundle loader and turns its action stages into a
 * weighted lookup array, where each stage appears as many times as its weight, so a uniform random
 * index picks stages in proportion to their weights. StartInteract runs Init and calls Action only
 * if Init returns true; Action does nothing here and is meant to be overridden to consume
 * stagesByWeight. BuildingInteractObject is a separate asset type holding target names and an
 * IdleObject.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using CharacterSystem;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts.Cutscene
{
    [CreateAssetMenu(menuName = "BuildingInteractObject")]
    public class BuildingInteractObject : ScriptableObject
    {
        public string[] targets;
        public IdleObject actionStage;
    }
}

[RequireComponent(typeof(BuildingInteract))]
public class BuildingInteractModifier : MonoBehaviour
{
    public string objectName; 
    IdleObject idleObject;
    [HideInInspector]
    public List<ActionStage> stages;
    [HideInInspector]
    public ActionStage[] stagesByWeight;

    public virtual void StartInteract()
    {
        if (Init())
        {
            Action();
        }
    }

    public bool Init()
    {
        stages = new List<ActionStage>();
        idleObject = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset("BuildingInteractScriptableObjects", objectName) as IdleObject;
        if (idleObject)
        {
            // The list is recreated at the start of Init, so stages from an earlier call do not
            // accumulate.
            idleObject.GetActionStages(ref stages);
            if (stages.Count > 1)
            {
                int sum = stages.Select(s => s.Weight).Sum(x=>x);
                // A zero total would produce an empty array, and Action would have no stage to
                // pick, so Init stops here and reports failure.
                if (sum == 0)
                {
                    Debug.LogException(new System.Exception("{0} sum of weights is 0" + idleObject.name));
                    return false;
                }

                // Example: weights A=2 and B=1 give a sum of 3 and the array [A, A, B].
                stagesByWeight = new ActionStage[sum];
                int j = 0;
                for (int i = 0; i < stages.Count; i++)
                {
                    for (int k = 0; k < stages[i].Weight; k++)
                    {
                        stagesByWeight[j] = stages[i];
                        j++;
                    }
                }
            }
            else if (stages.Count > 0)
            {
                // With a single stage, its weight is not used and the array holds just that stage.
                stagesByWeight = stages.ToArray();
            }

            return true;
        }
        // A missing asset logs the name path and the object's transform name, and returns false,
        // so Action is skipped.
        Debug.LogException(new MissingReferenceException("BuildingInteractScriptableObjects/" + objectName + " Transform:" + transform.name));
        return false;
    }

    public virtual void Action()
    {
        
    }
}
