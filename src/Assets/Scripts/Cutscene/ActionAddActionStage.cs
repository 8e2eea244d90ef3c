/*
 * Queues a stage read from a scriptable asset onto a named character's AI, then finishes in the
 * same call. The character must be resolved first, because the stage loader attaches the new stage
 * to that character's AI.
 */
using UnityEngine;
using Assets.Scripts.Quests;
using System;

namespace Assets.Scripts.Cutscene
{
	public class ActionAddActionStage : ActionBase
	{
		public string characterName;
		public string idleObject;
		public string stage;
		public bool reset;

		private CharacterSystem.BaseCharacter character;
		private ActionStage actionStage;

		private const string ACTION_SCRIPTABLE_PATH = "ActionsScriptableObjects";

		public ActionAddActionStage()
		{            
		}

		public override void Start()
		{
		    base.Start();
		    AddActionStage();
			Finish();
		}

        private void AddActionStage()
        {
            // An empty name is filled in through the ref argument by the owner of the stage
            // running this action.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(characterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
            }

            character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);

            if (character != null)
            {
                actionStage = ReadActionStageFromAsset(idleObject, stage);
                character.CharacterAI.AddStageToActionQueue(actionStage, reset);
            }
        }

        private ActionStage ReadActionStageFromAsset(string idleObjectName, string stageName)
        {
            IStagesContainer iStage = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset(ACTION_SCRIPTABLE_PATH, idleObjectName);
            
            if (iStage == null)
                return null;
            
            ActionStage stage;

            try
            {
                stage = iStage.GetStageByName(stageName);
                // Marking the stage as character-owned keeps ActionStage.Start from freezing every
                // character when the stage runs.
                stage.Owner = ActionStage.StageType.Character;
                stage.ActionOwner = character.CharacterAI;
                // A stored weight of 0 becomes 1: Weight 0 gives BaseWeight 1, and Weight 4 gives
                // 4. UpdateConditions rejects any BaseWeight below 1.
                stage.BaseWeight = stage.Weight != 0 ? stage.Weight : 1;
            }
            catch (Exception e)
            {
                // Any exception from the lookup or from the assignments above is logged, and the
                // method returns null.
                Debug.LogError(e.Message);
                return null;
            }

            return stage;
        }
    }
}
