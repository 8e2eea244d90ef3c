/*
 * Adds a chapterreward step with no settings of its own, built as a new ActionChapterReward.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class ChapterRewardNode : ActionNode
    {
        public ChapterRewardNode() : base() { }

        [XmlAttribute("type")]
        public override string Type {
            get {
                return "chapterreward";
            }
            protected set {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            // DoNotWaitForFinish is not copied, so this action keeps its own default for that
            // flag.
            return new ActionChapterReward();
        }
    }
}
