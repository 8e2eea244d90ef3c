/*
 * Hides the blackout screen held by the game UI window and keeps the stage waiting until that
 * screen's GameObject is inactive. Start asks the screen to hide and caches it. Update polls
 * activeSelf on each tick, so the action ends on the first tick after Hide has deactivated the
 * object, whether that happens at once or later. ReadXml reads only donotwaitforfinish.
 */
namespace Assets.Scripts.Cutscene {
    using System;
    using Assets.Scripts.Quests;
    using System.Xml;
    using UnityEngine;

    class ActionHideBlackoutScreen : ActionBase {
        UIBlackoutScreen _blackoutScreen;
        public ActionHideBlackoutScreen() {
        }

        public override void Start() {
            base.Start();
            _blackoutScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").blackoutScreen;
            _blackoutScreen.Hide();
        }

        public override void Finish() {
            base.Finish();
        }
        
        public override void Update()
        {
            // activeSelf reflects only this object's own flag, not its parents, so the action
            // keeps waiting until the screen's own flag is cleared.
            if (!_blackoutScreen.gameObject.activeSelf)
                Finish();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage) {
            base.ReadXml(subtree, parent, stage);

            //initialize to prevent error CS0165: Use of unassigned local variable 'lastValue'.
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
