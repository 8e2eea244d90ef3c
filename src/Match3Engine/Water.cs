using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Water : MonoBehaviour
    {
        public Slot slot;
        private BorderedTile tile;

        // Use this for initialization
        void Awake ()
        {
            FieldAssistant.main.CacheItem(this);
            tile = GetComponent<BorderedTile>();
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        // intial boundaries. Want to call inside Initalize func
        public void Initialize()
        {
            DetectBorders();
        }

        // detect water around the cell
        // it fills slot array around its cell
        private void DetectBorders()
        {
            if (!slot)
                return;

            foreach (KeyValuePair<int, int[]> p in Utils.DirMap)
            {
                var dir = p.Key;
                var pos = p.Value;

                tile.Env[dir] = !FieldAssistant.main.GetWater(slot.x + pos[0], slot.y + pos[1]);
            }

            tile.UpdateState();
        }
    }
}
