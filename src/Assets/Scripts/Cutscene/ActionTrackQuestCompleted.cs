/*
 * Cutscene action that completes within Start and does no per-frame work. Both Start and
 * ForceFinish route through TrackQuestCompleted.
 */
namespace Assets.Scripts.Cutscene
{
    using Core;

    class ActionTrackQuestCompleted : ActionBase
    {
        public override void Start()
        {
            base.Start();

            TrackQuestCompleted();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            TrackQuestCompleted();
        }

        private void TrackQuestCompleted()
        {

        }
    }
}
