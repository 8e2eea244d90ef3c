/*
 * Asset holding the tooltip entries that TooltipsController scans in list order to choose a window
 * to open.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tooltips
{
    [CreateAssetMenu(menuName = "Tooltips/TooltipDatabase")]
    public class TooltipDatabase : ScriptableObject
    {
        public string tooltipsName = "tooltips";
        public List<TooltipData> tooltips = new List<TooltipData>();
    }
}
