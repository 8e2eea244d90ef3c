/*
 * Sends a character toward a world position and finishes right after issuing the move, without
 * waiting for arrival. Start resolves the name, using the stage's action owner when it is empty.
 * It logs and finishes when the character or its MovementController is missing, and otherwise
 * calls MoveToTarget with a look direction of -1 and a final argument of true. The character
 * leaves the scene only through ForceFinish, which stops the controller and hands DestroyObject to
 * InvokeHelper before base.ForceFinish runs.
 */
namespace Assets.Scripts.Cutscene
{
    using System;
    using Assets.Scripts.Quests;
    using System.Xml;
    using CharacterSystem;
    using UnityEngine;

    class ActionGoToAndDelete : ActionBase
    {
        public string CharacterName;
        public Vector3 Target;
        public float Speed;

        MovementController _characterMoveController;

        public ActionGoToAndDelete() { }

        public override void Start()
        {
            base.Start();

            if(ParentStage!= null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName)) {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }

            BaseCharacter Character = GameController.Instance.GetCharacterByName(CharacterName);
            if (Character == null)
            {
                Debug.LogErrorFormat("ActionIdleEnable: do not found character by name. Name {0}, Quest: {1}", new object[] { CharacterName, ParentQuest == null ? null : ParentQuest.Id });
                Finish();
                return;
            }
            _characterMoveController = Character.MovementController;
            if (_characterMoveController == null)
            {
                Debug.LogErrorFormat("ActionIdleEnable: do not found _characterMoveController. CharacterName {0}", new object[] { CharacterName });
                Finish();
                return;
            }
            // The value -1 stands where the other go-to actions pass DirectionToLookAfter, and the
            // true flag differs from their false. Because Finish follows immediately, the stage
            // moves on while the character is still walking.
            _characterMoveController.MoveToTarget(Target, Speed, -1, true);
            Finish();
        }

        public override void ForceFinish() {
            if (_characterMoveController != null) {
                _characterMoveController.Stop();
            }
            
            // DestroyObject is passed to InvokeHelper together with a WaitForEndOfFrame instead of
            // being called here directly.
            InvokeHelper.Invoke(DestroyObject, new WaitForEndOfFrame());

            base.ForceFinish();
        }

        public void DestroyObject() {
            // Removes the character by CharacterName, so it relies on the name that Start may have
            // filled in from the action owner.
            GameController.Instance.RemoveCharacterFromScene(CharacterName);
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage) {
            base.ReadXml(subtree, parent, stage);

            //initialize to prevent error CS0165: Use of unassigned local variable 'lastValue'.
            string lastKey = string.Empty;
            string lastValue = string.Empty;

            // Target starts at zero, so a missing targetx or targety leaves that axis at 0.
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
                            Target.x = Convert.ToSingle(lastValue, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "targety":
                            // targety writes the world z axis, so targetx 1 with targety 5 moves
                            // toward (1, 0, 5).
                            Target.z = Convert.ToSingle(lastValue, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "character":
                            CharacterName = lastValue;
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
            }
            catch (Exception e) {
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", new object[] { lastKey, lastValue });
            }

            return false;
        }
    }
}
