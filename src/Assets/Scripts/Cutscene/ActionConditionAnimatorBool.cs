/*
 * A cutscene condition that is true when a named character's animator bool parameter equals the
 * expected Value. ReadXml takes character, animation and value from child elements. Update looks
 * the character up by name on every call and recomputes the state.
 */
using System;
using System.Xml;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionAnimatorBool : ActionConditionBase
    {
        public string CharacterName;
        public string Animation;
        public bool Value;

        private CharacterSystem.BaseCharacter character;

        public override void Update()
        {
            // With no character name in the XML, the owning action may supply one through
            // TryRenameCharacterName, which writes into CharacterName. Once the name is filled,
            // the owner is not asked again.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }

            character = GameController.Instance.GetCharacterByName(CharacterName);
            // If no character has this name, _state keeps its previous value, which starts as
            // false.
            if (character != null)
            {
                _state = character.AnimController.Animator.GetBool(Animation) == Value;
            }
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);

            var key = string.Empty;
            var val = string.Empty;

            try
            {
                // this moves to the first element (the "root_node")
                subtree.MoveToContent();

                // this moves the reader to the next node
                while (subtree.Read())
                {
                    if (subtree.NodeType == XmlNodeType.Element)
                    {
                        key = subtree.Name;
                        // Moves to the element's text so Value is its content rather than the
                        // element name.
                        subtree.Read();
                        val = subtree.Value;

                        switch (key)
                        {
                            case "character":
                                CharacterName = val;
                                break;
                            case "animation":
                                Animation = val;
                                break;
                            case "value":
                                // Convert.ToBoolean accepts "true" or "false" in any letter case.
                                // Anything else throws and is logged below, and ReadXml returns
                                // false.
                                Value = Convert.ToBoolean(val);
                                break;
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
            }

            return false;
        }
    }
}
