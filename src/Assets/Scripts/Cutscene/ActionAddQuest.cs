/*
 * An action whose ReadXml keeps only the "name" element, storing it as newQuestName. Start does no
 * more than ActionBase.Start. ForceFinish resets the camera target and then reruns Start instead
 * of calling the base ForceFinish.
 */
using UnityEngine;
using Assets.Scripts.Quests;
using System.Xml;

namespace Assets.Scripts.Cutscene
{
    class ActionAddQuest : ActionBase
    {
        private string newQuestName = string.Empty;

        public ActionAddQuest()
        {
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            CameraController cameraControl = CameraController.Instance;
            cameraControl.ResetTargetTransform();
            Start();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            string name = string.Empty;
            string value = string.Empty;

            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType == XmlNodeType.Element)
                    {
                        name = subtree.Name;
                        // Moves onto the element's text so that Value is its content. Elements
                        // other than "name" are read but ignored.
                        subtree.Read();
                        value = subtree.Value;

                        switch (name)
                        {
                            case "name":
                                newQuestName = value;
                                break;
                        }
                    }
                }
                return true;
            }
            catch (System.Exception e)
            {
                // A failed read is logged with the last element name and value, and ReadXml
                // reports false.
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", name, value);
            }

            return false;
        }
    }
}
