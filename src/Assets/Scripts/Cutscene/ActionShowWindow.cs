/*
 * Cutscene action that opens a window by id at most once per required level. It records the level
 * in the player's stored progress. IsCanShowWindow first blocks two ids based on the Facebook
 * login state. The stored record, or a new default one with level 0, decides whether to open the
 * window. When the window opens, the action finishes only when the window closes. Otherwise it
 * finishes at once. The record is written back after either choice.
 */
namespace Assets.Scripts.Cutscene
{
    using System.Linq;
    using System;
    using Core;
    using UnityEngine;

    public class ActionShowWindow : ActionBase
    {
        public int whichTimesShowsLevel;
        public string windowId;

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
            if(!IsCanShowWindow())
            {
                // When the window is blocked, the action finishes without touching stored
                // progress.
                Finish();
                return;
            }

            var windowInfo = StorageController.Instance.Progress.GetWindowsInfo(windowId);

            if (windowInfo == null)
            {
                windowInfo = new ProgressData.ShowWindowsInfo()
                {
                    id = windowId,
                    isNeed = true,
                    level = 0
                };
            }

            // Example: with a stored level of 1 and whichTimesShowsLevel 2, the window opens and
            // the level becomes 2. A later run that also needs level 2 finds 2 < 2 false and
            // finishes without showing it. A record with isNeed false never shows.
            if (windowInfo.isNeed && windowInfo.level < whichTimesShowsLevel)
            {
                windowInfo.level = Mathf.Max(windowInfo.level, whichTimesShowsLevel);
                var window = UIMainController.Instance.GetWindow(windowId);

                // Finish is registered as the close callback before opening, so closing the window
                // ends the action.
                window.SetActionOnClose(Finish);
                window.OpenWindow();
            }
            else
            {
                Finish();
            }

            // The record is saved even when the window was not shown. A new default record is
            // therefore stored with level 0.
            StorageController.Instance.Progress.SetShowWindowsInfo(windowInfo);
        }

        private bool IsCanShowWindow()
        {
            switch (windowId)
            {
                case "InviteFriendsPopup":
                    // The invite popup is shown only to players logged in to Facebook. The sign-in
                    // prompt is shown only to players who have never logged in.
                    return FacebookActions.IsFacebookLoggedIn();
                case "FacebookSignIn":
                    return !StorageController.Instance.Progress.EverLoginToFacebook;
                default:
                    return true;
            }
        }
    }
}
