/*
 * Sends the tutorial step ID to analytics through CommonEventsSender. It is sent once from Start,
 * which then finishes, or once from ForceFinish. Update is empty, so there is no per-frame work.
 */
using Assets.Scripts.Analytics;

namespace Assets.Scripts.Cutscene
{
    public class ActionAnalyticsTutorial : ActionBase
    {
        public string TutorialStepID = string.Empty; 

        public ActionAnalyticsTutorial()
        {
        }

        public override void Start()
        {
            base.Start();
            SendAnalytics();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            SendAnalytics();
        }

        public void SendAnalytics()
        {
            CommonEventsSender.TutorialSequence(TutorialStepID);
        }
    }
}
