/*
 * Singleton that loads the tooltip database from asset bundles and opens tooltip windows, either a
 * random one or the first whose condition holds. At Init it caches the rate-us and follow-us flags
 * from saved progress, and TooltipData.IsReady reads them to hide those prompts.
 */
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;

namespace Tooltips
{
    public class TooltipsController : MonoSingleton<TooltipsController>
    {
        public TooltipDatabase tooltipsDatabase;

        /// <summary>
        /// Read once in Init, so later changes to saved progress are not seen here.
        /// </summary>
        private bool everRatedUs;
        private bool everFollowUs;

        public bool EverRatedUs
        {
            get { return everRatedUs; }
        }

        public bool EverFollowUs
        {
            get { return everFollowUs; }
        }

        protected override void Init()
        {
            base.Init();
            everRatedUs = MonoSingleton<StorageController>.Instance.Progress.EverRatedUs;
            everFollowUs = MonoSingleton<StorageController>.Instance.Progress.EverFollowUs;
            // Replaces any database assigned in the inspector.
            tooltipsDatabase = MonoSingleton<AssetBundlesLoader>.Instance.GetTooltipsAsset();
        }

        public void ShowRandomTooltip()
        {
            var i = Random.Range(0, tooltipsDatabase.tooltips.Count);
            
            var w = tooltipsDatabase.tooltips[i].TooltipWindow;
            w.OpenWindow();
        }

        public void ShowTooltip()
        {
            foreach (var i in tooltipsDatabase.tooltips)
            {
                if (i.IsReady())
                {
                    var w = i.TooltipWindow;
                    w.OpenWindow();
                    break;
                }
            }
        }
    }
}
