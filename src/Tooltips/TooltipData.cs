/*
 * One tooltip entry holds the id of the window to open, the level it belongs to and a condition
 * that decides when it is ready. On first use the window is looked up by id through
 * UIMainController and then cached.
 */
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;

namespace Tooltips
{
    [System.Serializable]
    public class TooltipData
    {
        public enum Condition
        {
            Facebook_Logged_True,
            Facebook_Logged_False,
            RateUs,
            FollowUs,
            Default
        }

        [SerializeField]
        public string tooltipWindowID;

        [SerializeField]
        public Condition condition;

        [SerializeField]
        public int level;

        [SerializeField]
        private UIBaseWindow tooltipWindow;

        public UIBaseWindow TooltipWindow
        {
            get
            {
                // Unity's object test is also false for a destroyed window, so a destroyed cached
                // window is looked up again.
                if (!tooltipWindow)
                {
                    tooltipWindow = UIMainController.Instance.GetWindow(tooltipWindowID);
                }

                return tooltipWindow;
            }
        }

        public bool IsReady()
        {
            // Example: RateUs with level 10 is ready only when the player never rated,
            // LevelLoadController.LevelNumber is 10 and the match-3 type is Default.
            switch (condition)
            {
                // The two login conditions compare GameController's match-3 level, while RateUs
                // and FollowUs compare LevelLoadController.LevelNumber.
                case Condition.Facebook_Logged_False:
                    return !FacebookActions.IsFacebookLoggedIn() &&
                           MonoSingleton<GameController>.Instance.GetMatch3Level() == level &&
                           LevelLoadController.Match3Type == Match3Type.Default;
                case Condition.Facebook_Logged_True:
                    return FacebookActions.IsFacebookLoggedIn() &&
                           MonoSingleton<GameController>.Instance.GetMatch3Level() == level &&
                           LevelLoadController.Match3Type == Match3Type.Default;
                case Condition.RateUs:
                    return !MonoSingleton<TooltipsController>.Instance.EverRatedUs &&
                           LevelLoadController.LevelNumber == level && LevelLoadController.Match3Type == Match3Type.Default;
                case Condition.FollowUs:
                    return !MonoSingleton<TooltipsController>.Instance.EverFollowUs &&
                           LevelLoadController.LevelNumber == level && LevelLoadController.Match3Type == Match3Type.Default;
                // Covers Condition.Default, which compares only GameController's match-3 level and
                // does not check the match-3 type.
                default:
                    return MonoSingleton<GameController>.Instance.GetMatch3Level() == level;
            }
        }
    }
}
