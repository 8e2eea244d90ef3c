/*
 * Receives an ActionStage to set the implementer's actions.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

public interface IActionsContainer
{
    void SetActions(ActionStage stage);
}
