/*
 * Shows the progress-map popup for the parent quest's day and chapter and finishes when the
 * popup's close callback runs. ShowMap reads the chapter id, location index and day id through
 * ParentQuest.AnimalAreaPack.ParentDay. It also schedules ForceClose after the ttl delay.
 * ForceFinish shows the map again.
 */
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene 
{
    class ActionProgressMap : ActionBase
    {
        /// <summary>
        /// Delay handed to InvokeHelper.Invoke for ForceClose, 10 by default.
        /// </summary>
        public float ttl = 10;
        public bool isEndDay;
        private UIProgressMapPopup _popup;

        public override void Start()
        {
            base.Start();
            ShowMap();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            ShowMap();
            
        }
        private void ShowMap()
        {
            var chapter = ParentQuest.AnimalAreaPack.ParentDay.ParentChapter.Id;
            var chapterIndex = ParentQuest.AnimalAreaPack.ParentDay.ParentChapter.LocationIndex;
            var day = ParentQuest.AnimalAreaPack.ParentDay.Id;
            
            _popup = UIMainController.Instance.GetWindow<UIProgressMapPopup>("ProgressMapPopup");
            _popup.chapter = chapter;
            _popup.chapterIndex = chapterIndex;
            _popup.day = day;
            _popup.isEndDay = isEndDay;
            _popup.OpenPopup(OnClosePopupWindow);
            
            // Each ShowMap call schedules its own ForceClose, so ForceFinish after Start leaves
            // two pending calls.
            InvokeHelper.Invoke(() => { ForceClose(); }, ttl);
        }

        private void ForceClose()
        {
            if (_popup.CurrentState == UIBaseWindow.WindowState.Closed)
            {
                _popup.CloseWindow();
            }
        }
        private void OnClosePopupWindow(PopupCallbackParameters obj)
        {
            Finish();
        }
    }
}
