/*
 * Named tutorial entry holding the conditions under which it activates. Lookup returns the first
 * condition that matches level, type and key exactly, or null when none does.
 */
using System.Collections.Generic;

namespace Match3Engine
{
    [System.Serializable]
    public class FUEMatch3Data
    {
        public string name;
        /// <summary>
        /// Conditions when this FUE active 
        /// </summary>
        public List<FUEMatch3Condition> conditions = new List<FUEMatch3Condition>();

        public virtual FUEMatch3Condition GetMatch3FUE(int level, Match3Type match3Type, string match3Key = "")
        {
            // The key defaults to an empty string, so a call that omits it only matches conditions
            // whose key is also empty.
            FUEMatch3Condition res = conditions.Find(x => (x.level == level && x.match3Type == match3Type && x.match3Key == match3Key));
            return res;
        }
    }

}
