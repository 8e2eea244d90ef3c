/*
 * Opens the location-complete popup and hands it Finish as its model callback, so the action ends
 * when the popup invokes that callback. Start and ForceFinish both go through ShowWindow. Update
 * is empty because no polling is needed.
 */
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionShowLocationCompletePopup : ActionBase {

        public override void Start()
        {
            base.Start();
            ShowWindow();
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
            ShowWindow();
        }

        private void ShowWindow()
        {
            var window = UIMainController.Instance.GetWindow<UILocationCompletPopup>("LocationCompletePopup");
            window.SetModel(Finish);
            window.OpenWindow();
        }
        

    }
}
