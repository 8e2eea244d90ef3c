/*
 * Stores the container name and clip name of a cutscene sound and copies both into a new
 * ActionAudioClip.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroup("Other")]
    public class AudioClipNode : ActionNode
    {
        /// <summary>
        /// Without XmlElement attributes, XmlSerializer names these elements after the fields
        /// themselves, containerName and clipName.
        /// </summary>
        public string containerName;
        public string clipName;

        public AudioClipNode() : base() {

        }

        public override string Type
        {
            get
            {
                return "audioclip";
            }
            protected set
            {

            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionAudioClip action = new ActionAudioClip();
            action.containerName = containerName;
            action.clipName = clipName;

            return action;
        }
    }
}
