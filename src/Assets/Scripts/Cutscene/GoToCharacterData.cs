/*
 * Moves several characters in one step. Each GoToCharacterData entry holds a character, an end
 * direction, a ground-plane position and a speed, and GoToCharactersNode hands the whole list to
 * an ActionGoToCharacters.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class GoToCharacterData : object
    {
        public string CharacterName;
        public int DirectionToLookAfter;
        public float x;
        public float y;
        public float Speed;

        /// <summary>
        /// Computed on each read, with height 0 and y on Z; x 4 and y -1 give (4, 0, -1).
        /// </summary>
        public Vector3 Target
        {
            get
            {
                return new Vector3(x, 0f, y);
            }
        }
    }

    [System.Serializable]
    [NodeGroup("Move")]
    public class GoToCharactersNode : ActionNode
    {
        public List<GoToCharacterData> characterDatas = new List<GoToCharacterData>();

        public GoToCharactersNode() : base() { }

        public override string Type
        {
            get
            {
                return "gotocharacters";
            }
            protected set
            {

            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionGoToCharacters action = new ActionGoToCharacters();
            action.DoNotWaitForFinish = DoNotWaitForFinish;

            // The list itself is shared, not copied, so edits made through the node after this
            // call also reach the action.
            action.characterDatas = characterDatas;

            return action;
        }
    }
}
