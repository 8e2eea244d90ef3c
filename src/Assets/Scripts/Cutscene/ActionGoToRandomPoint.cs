/*
 * Walks one character to a world position chosen at random from a list read from XML, and holds
 * the stage until it stops. Start resolves the character, using the stage's action owner when no
 * name was given. It picks one point with equal odds, takes the matching look direction when a
 * directions list is present, and starts MoveToTarget. Update finishes when the controller stops,
 * and Finish stops the controller first.
 */
namespace Assets.Scripts.Cutscene {
    using System;
    using Assets.Scripts.Quests;
    using System.Collections.Generic;
    using System.Xml;
    using UnityEngine;
    using CharacterSystem;

    internal class ActionGoToRandomPoint : ActionBase {
        public string CharacterName;
        public int DirectionToLookAfter;
        public List<int> directions = new List<int>();
        public List<Vector3> points = new List<Vector3>();
        public Vector3 Target;
        public float Speed;
        public float Time;
        MovementController _characterMoveController;

        public ActionGoToRandomPoint() {
        }

        public override void Start() {
            base.Start();

            if(ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName)) {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }

            BaseCharacter character = GameController.Instance.GetCharacterByName(CharacterName);

            if (character == null) {
                Finish();
                return;
            }

            _characterMoveController = character.MovementController;

            // The int form of Random.Range excludes its upper bound, so with three points the
            // index is 0, 1 or 2. Unlike the named-point variant, the same point may be picked
            // twice in a row. points must not be empty.
            int rndPosition = UnityEngine.Random.Range(0, points.Count);
            Target = points[rndPosition];

            // A non-empty directions list is indexed with the same pick, so it needs at least as
            // many entries as points. With an empty list, the directiontolookafter value from XML
            // is kept.
            if(directions.Count != 0) {
                DirectionToLookAfter = directions[rndPosition];
            }
            _characterMoveController.MoveToTarget(Target, Speed, DirectionToLookAfter, false);
        }

        public override void Finish() {
            if(_characterMoveController != null) {
                _characterMoveController.Stop();
            }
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
            string lastKey = string.Empty;
            string lastValue = string.Empty;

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
                        // The points wrapper carries no value of its own and is skipped.
                        case "points":
                            break;
                        // Each Vector3 element is read by jumping to its x, y and z children in
                        // that order, with one Read onto each text node. For example,
                        // <Vector3><x>1</x><y>0</y><z>4</z></Vector3> adds (1, 0, 4). Unlike
                        // targety in the single-point actions, y stays y here.
                        case "Vector3":
                            Vector3 temp = new Vector3();

                            // x
                            subtree.ReadToFollowing("x");
                            subtree.Read();
                            temp.x = Convert.ToSingle(subtree.Value, System.Globalization.CultureInfo.InvariantCulture);

                            // y
                            subtree.ReadToFollowing("y");
                            subtree.Read();
                            temp.y = Convert.ToSingle(subtree.Value, System.Globalization.CultureInfo.InvariantCulture);

                            // z
                            subtree.ReadToFollowing("z");
                            subtree.Read();
                            temp.z = Convert.ToSingle(subtree.Value, System.Globalization.CultureInfo.InvariantCulture);

                            points.Add(temp);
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
