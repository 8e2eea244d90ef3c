/*
 * Walks one character to a world position taken from targetx and targety and waits until it stops.
 * Start resolves the name, falling back to the stage's action owner when it is empty. It logs an
 * error and finishes when no such character exists, and otherwise starts MoveToTarget with the
 * parsed speed and look direction. Update finishes once the controller reports it is no longer
 * moving.
 */
namespace Assets.Scripts.Cutscene {
    using System;
    using Assets.Scripts.Quests;
    using System.Globalization;
    using System.Xml;
    using UnityEngine;
    using CharacterSystem;

    internal class ActionGoToPoint : ActionBase {
        public string CharacterName;
        public int DirectionToLookAfter;
        public Vector3 Target;
        public float Speed;
        public float Time;
        MovementController _characterMoveController;

        public ActionGoToPoint() {
        }

        public override void Start() {
            base.Start();

            if(ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName)) {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }

            var character = GameController.Instance.GetCharacterByName(CharacterName);
            if (character == null) {
                // The log names the character that was not found, and Finish then runs with no
                // controller set.
                Debug.LogErrorFormat("Character {0} not found", CharacterName);
                Finish();
                return;
            }

            _characterMoveController = character.MovementController;
            _characterMoveController.MoveToTarget(Target, Speed, DirectionToLookAfter, false);
        }

        /// <summary>
        /// Finish only calls the base class and does not call Stop, so finishing leaves the
        /// controller as it is. On the normal path, Update only reaches this after movement has
        /// ended.
        /// </summary>
        public override void Finish() {
            base.Finish();
        }

        public override void Update() {
            // A null controller counts as done.
            if (_characterMoveController == null || !_characterMoveController.IsMoving) {
                Finish();
            }
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage) {
            base.ReadXml(subtree, parent, stage);

            //initialize to prevent error CS0165: Use of unassigned local variable 'lastValue'.
            string lastKey = string.Empty;
            string lastValue = string.Empty;

            // Zeroed so that any axis missing from the XML stays 0.
            Target = new Vector3();

            try {
                subtree.MoveToContent();
                while (subtree.Read()) {
                    if (subtree.NodeType != XmlNodeType.Element) {
                        continue;
                    }

                    lastKey = subtree.Name;
                    subtree.Read();
                    lastValue = subtree.Value;

                    switch (lastKey) {
                        case "targetx":
                            Target.x = Convert.ToSingle(lastValue, CultureInfo.InvariantCulture);
                            break;
                        case "targety":
                            // targety writes world z and leaves y at 0, so targetx -1 with targety
                            // 4 gives (-1, 0, 4).
                            Target.z = Convert.ToSingle(lastValue, CultureInfo.InvariantCulture);
                            break;
                        case "character":
                            CharacterName = lastValue;
                            break;
                        case "directiontolookafter":
                            DirectionToLookAfter = Convert.ToInt32(lastValue);
                            break;
                        case "time":
                            Time = Convert.ToSingle(lastValue, CultureInfo.InvariantCulture);
                            break;
                        case "speed":
                            Speed = Convert.ToSingle(lastValue, CultureInfo.InvariantCulture);
                            break;
                        case "donotwaitforfinish":
                            // Convert.ToBoolean accepts "true" or "false" in any letter case, and
                            // any other text throws into the catch.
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
