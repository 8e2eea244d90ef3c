/*
 * Walks one character to a point identified by name rather than by coordinates, and holds the
 * stage until it stops. ReadXml takes the point name from pointname. Start resolves the character,
 * using the stage's action owner when no name was given, and calls the name-based MoveToTarget
 * overload with the parent quest id, or null when there is no quest. Update finishes once the
 * controller stops moving, and Finish and ForceFinish stop the controller before handing off to
 * the base class.
 */
namespace Assets.Scripts.Cutscene {
    using System;
    using Assets.Scripts.Quests;
    using System.Xml;
    using UnityEngine;
    using CharacterSystem;

    internal class ActionGoToNamedPoint : ActionBase
    {
        public string CharacterName;
        public int DirectionToLookAfter;
        public string Target;
        public float Speed;
        public float Time;
        MovementController _characterMoveController;

        public ActionGoToNamedPoint()
        {
        }

        public override void Start()
        {
            base.Start();

            // An empty name is filled by reference from the action owner, and a name set in XML is
            // kept as it is.
            if(ParentStage!= null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName)) {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }

            BaseCharacter character = GameController.Instance.GetCharacterByName(CharacterName);
            // A missing character makes the action finish immediately with no controller set, so
            // Finish skips Stop.
            if (character == null){
                Finish();
                return;
            }
            _characterMoveController = character.MovementController;
            _characterMoveController.MoveToTarget(Target, Speed, DirectionToLookAfter, false, ParentQuest == null ? null : ParentQuest.Id);
        }

        public override void Finish()
        {
            if(_characterMoveController != null) {
                _characterMoveController.Stop();
            }
            base.Finish();
        }

        public override void ForceFinish()
        {
            if (_characterMoveController != null)
            {
                _characterMoveController.Stop();
            }
            base.ForceFinish();
        }

        public override void Update()
        {
            // The action also finishes when no controller was ever set.
            if(_characterMoveController == null || !_characterMoveController.IsMoving) {
                Finish();
            }
        }
        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            string lastKey = string.Empty;
            string lastValue = string.Empty;

            try {
                // Each element is read as a key and then its text. The extra Read lands on the
                // text node, so <pointname>Gate</pointname> sets Target to "Gate". Unlisted keys
                // are ignored, and a failed conversion logs the last pair and returns false.
                subtree.MoveToContent();
                while (subtree.Read()) {
                    if (subtree.NodeType != XmlNodeType.Element) {
                        continue;
                    }

                    lastKey = subtree.Name;
                    subtree.Read();
                    lastValue = subtree.Value;
                    switch (lastKey) {
                        case "pointname":
                            Target = lastValue;
                            break;
                        case "character":
                            CharacterName = lastValue;
                            break;
                        case "directiontolookafter":
                            DirectionToLookAfter = Convert.ToInt32(lastValue);
                            break;
                        case "time":
                            Time = Convert.ToSingle(lastValue, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "speed":
                            Speed = Convert.ToSingle(lastValue, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(lastValue);
                            break;
                    }
                }
                return true;
            } catch (Exception e) {
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", new object[] { lastKey, lastValue });
            }

            return false;
        }
    }
}
