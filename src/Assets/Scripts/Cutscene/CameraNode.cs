/*
 * Maps a camera step to an ActionCamera: a fixed target point, a character or object name to
 * follow, a detach flag and a speed.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroup("Camera")]
    public class CameraNode : ActionNode
    {
        [XmlElement("targetx")]
        public float x;
        [XmlElement("targety")]
        public float y;
        /// <summary>
        /// DefaultValue("") makes XmlSerializer omit these elements when they are empty; the fields
        /// themselves start null.
        /// </summary>
        [Tooltip("Character name")]
        [XmlElement("charactertofollow")]
        [DefaultValue("")]
        public string CharacterToFollow;
        [Tooltip("GameObject name\n(if \"CharacterToFollow\" null or empty)")]
        [XmlElement("objectToFollow")]
        [DefaultValue("")]
        public string ObjectToFollow;
        [XmlElement("detachcamera")]
        public bool DetachCamera;
        /// <summary>
        /// Starts at 1, so XML without a speed element keeps 1 rather than 0.
        /// </summary>
        [XmlElement("speed")]
        public float Speed = 1f;

        public CameraNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "camera";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionCamera action = new ActionCamera();

            action.DoNotWaitForFinish = DoNotWaitForFinish;
            // The two floats become a Vector2 as they are, e.g. targetx 3 and targety 5 give (3,
            // 5); the GoTo nodes instead put y on the Z axis.
            action.Target = new Vector2(x, y);
            action.CharacterToFollow = CharacterToFollow;
            action.ObjectToFollow = ObjectToFollow;
            action.DetachCamera = DetachCamera;
            action.Speed = Speed;
            
            return action;
        }
    }
}
