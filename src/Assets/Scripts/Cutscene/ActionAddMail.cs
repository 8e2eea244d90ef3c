/*
 * Does nothing beyond ActionBase.Start and does not call Finish itself.
 */
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionAddMail : ActionBase
    {
        public override void Start()
        {
            base.Start();
        }
    }
}
