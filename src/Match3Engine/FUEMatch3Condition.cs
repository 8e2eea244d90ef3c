/*
 * Serializable rule for when a tutorial applies: a match-3 type, level and key, plus the names of
 * the step fields it uses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    [System.Serializable]
    public class FUEMatch3Condition
    {
        public Match3Type match3Type;
        public int level;
        [Tooltip("Match3Type.Default, field is empty")]
        public string match3Key = string.Empty;
        public List<string> stepFieldNames = new List<string>();
    }
}
