/*
 * Turns a quest step into the day-completed reward popup. Start, or ForceFinish when the step is
 * skipped, reads the chapter id and day id from the parent quest and opens the popup. The action
 * finishes only when the popup's close callback runs. ReadXml forces DoNotWaitForFinish off, so
 * the stage waits for that close.
 */
namespace Assets.Scripts.Cutscene {
    using System.Xml;
    using Assets.Scripts.Quests;

    class ActionDailyReward : ActionBase {
        private Mail _mail;

        public ActionDailyReward() {
        }

        public override void Start() {
            base.Start();
            GetReward();
        }

        public override void ForceFinish() {
            base.ForceFinish();
            GetReward();
        }

        private void GetReward() {
            // ParentQuest, its AnimalAreaPack, ParentDay and ParentChapter must all be set before
            // a popup can open, because this chain reads each of them in turn.
            string chapterid = ParentQuest.AnimalAreaPack.ParentDay.ParentChapter.Id;
            int dayid = ParentQuest.AnimalAreaPack.ParentDay.Id;

            UIDayCompletedRewardPopup rewardPopup = 
                UIMainController.Instance.GetWindow<UIDayCompletedRewardPopup>("DayCompletedRewardPopup");
            rewardPopup.chapter = chapterid;
            rewardPopup.day = dayid;
            rewardPopup.OpenPopup(OnCloseMailPopupWindow);
        }

        private void OnCloseMailPopupWindow(PopupCallbackParameters obj) {
            Finish();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage) {
            base.ReadXml(subtree, parent, stage);
            DoNotWaitForFinish = false;
            return (true);
        }
    }

}
