/*
 * Asset that lists every tutorial entry and has a switch to turn tutorials off. The switch only
 * takes effect outside production builds, and entries are found by their conditions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    [CreateAssetMenu(menuName = "FUE/Storage")]
    [System.Serializable]
    public class FueMatch3Storage : ScriptableObject
    {
        public bool disableFUE;

        public List<FUEMatch3Data> fues = new List<FUEMatch3Data>();

        public bool Disable
        {
            get
            {
                // In a production build the switch is ignored and tutorials always stay on.
                if (ResourceManager.GetGeneralSettings().IsProductionBuild())
                    return false;
                return disableFUE;
            }
        }

        public FUEMatch3Data GetFUE(int level, Match3Type match3Type, string match3Key)
        {
            // Returns the first entry that has any condition matching all three values exactly,
            // comparing the key by string equality, or null when no entry matches.
            return fues.Find(delegate (FUEMatch3Data x) {
                return x.conditions.Find(y => (y.level == level && y.match3Type == match3Type && y.match3Key == match3Key)) != null;});
        }
    }

}
