/*
 * Holds the cutscene until the garden has finished opening after a match-3 session. If the parent
 * quest follows match 3 and loading is not yet complete, it waits on OnGardenOpenAfterMatch3;
 * otherwise it finishes at once.
 */
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionPauseToOpenGardenNode : ActionBase
    {
        public ActionPauseToOpenGardenNode()
        {
        }

        public override void Start()
        {
            base.Start();
            //IT`S _IMPORTANT: after Match3 complete OpenGarden can still loading. Need to wait.
            if (ParentQuest.IsAfterMatch3 && !GameController.Instance.IsCompleteLoading)
            {
                Debug.Log(" GameController.Instance.OnGardenOpenAfterMatch3 += OnGardenOpenAfterMatch3;");
                GameController.Instance.OnGardenOpenAfterMatch3 += OnGardenOpenAfterMatch3;
            }
            else
            {
                Finish();
            }
        }

        private void OnGardenOpenAfterMatch3()
        {
            Debug.Log("OnGardenOpenAfterMatch3()");
            // Unsubscribe first so later garden openings can't finish this action again.
            GameController.Instance.OnGardenOpenAfterMatch3 -= OnGardenOpenAfterMatch3;
            Finish();
        }
    }
}
