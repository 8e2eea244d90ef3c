using Assets.Scripts.Quests;
using UnityEngine;
using Assets.Scripts.UI.Settings;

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
