/*
 * A Unity asset, created from the Quests/QuestsDatabase menu, that lists the buildings for each
 * quest id, each building with a name and a progress skin. The nested classes are serializable so
 * Unity can store them in the asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    [CreateAssetMenu(menuName = "Quests/QuestsDatabase")]
    public class QuestsDatabase : ScriptableObject
    {
        public List<QuestInfo> quests = new List<QuestInfo>();

        [Serializable]
        public class QuestInfo
        {
            public string id;
            public List<QuestBuilding> buildings = new List<QuestBuilding>();
        }
        
        [Serializable]
        public class QuestBuilding
        {
            public string name;
            public string progressSkin;
        }
    }
}
