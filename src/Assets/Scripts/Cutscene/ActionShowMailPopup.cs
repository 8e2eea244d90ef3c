/*
 * Opens the mail popup for mailName and passes Finish as its callback, so the action ends when the
 * popup invokes it. Start and ForceFinish both open it through ShowWindow.
 */
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionShowMailPopup : ActionBase
    {
        private UIMailPopup mailPopup;

        /// <summary>
        /// Passed to the popup's SetModel together with Finish.
        /// </summary>
        public string mailName;
        public override void Start()
        {
            base.Start();
            ShowWindow();
        }
        
        public override void Finish()
        {
            base.Finish();
        }


        public override void ForceFinish()
        {
            base.ForceFinish();
            ShowWindow();
        }

        private void ShowWindow()
        {
            var window = UIMainController.Instance.GetWindow<UIMailPopup>("MailPopup");
            window.SetModel(mailName, Finish);
            window.OpenWindow();
        }
        

    }
}
