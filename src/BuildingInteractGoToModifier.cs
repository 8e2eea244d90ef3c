/*
 * On interaction, picks a random character from targets and a weight-proportional random stage
 * from stagesByWeight, and can redirect the stage's go-to-named-point action. It then makes the
 * character the stage's owner and queues a duplicate of the stage on the character's AI.
 */
using System;
using System.Linq;
using CharacterSystem;
using UnityEngine;
using UnityEngine.Serialization;
using Assets.Scripts.Cutscene;

public class BuildingInteractGoToModifier : BuildingInteractModifier
{
    public string pointName;
    public int directionToLook;
    public string[] targets;

    public override void Action()
    {
        if (targets.Count() > 0)
        {
            // Unity's integer Random.Range excludes the maximum, so the index runs from 0 to
            // Length-1.
            BaseCharacter chr = GameController.Instance.GetCharacterByName(targets[UnityEngine.Random.Range(0, targets.Length)]);
            if (chr)
            {
                // A uniform index into the weighted array; example: weights 2 and 1 give chances
                // of 2/3 and 1/3.
                ActionStage st = stagesByWeight[UnityEngine.Random.Range(0, stagesByWeight.Length)];
                if (!string.IsNullOrEmpty(pointName))
                {
                    // These fields are set on the stage held in stagesByWeight, so they stay set
                    // for later interactions that pick the same stage.
                    ActionGoToNamedPoint actionandPoint = st.ActionQueue.Find(e => e.GetType() == typeof(ActionGoToNamedPoint)) as ActionGoToNamedPoint;
                    actionandPoint.DirectionToLookAfter = directionToLook;
                    actionandPoint.Target = pointName;
                }
                st.Owner = ActionStage.StageType.Character;
                st.ActionOwner = chr.CharacterAI;
                // The current weight is recorded as BaseWeight before the copy is queued.
                st.BaseWeight = st.Weight;
                chr.CharacterAI.AddStageToActionQueue(st.DuplicateWithConditions());
            }
        }
        else
            Debug.LogException(new Exception(transform.name + " BuildingInteractGoToModifier \"Targets\" are empty."));
    }
}
