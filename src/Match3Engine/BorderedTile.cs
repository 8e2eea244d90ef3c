/*
 * Picks a border sprite for each of the four tile corners, based on which neighbouring cells are
 * flagged in Env. Owners such as Water and TransporterBack fill Env and then call UpdateState.
 * Awake must run before UpdateState, because Awake pairs each corner with its sprite array.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Match3Engine
{

    // created for corners
	public class BorderedTile : MonoBehaviour
	{
        public BitArray Map;         // bit combobox
        public Dictionary<int, bool> Env = new Dictionary<int, bool>(8);    // environment
        public Sprite[] ltBorderSprites;
        public Sprite[] lbBorderSprites;
        public Sprite[] rtBorderSprites;
        public Sprite[] rbBorderSprites;

        public SpriteRenderer[] borders;

        private Dictionary<Utils.TileBorder, Sprite[]> borderSprites;

        
        // Use this for initialization
        void Awake ()
        {
            borderSprites = new Dictionary<Utils.TileBorder, Sprite[]>() 
            {
                 { Utils.TileBorder.LeftTop, ltBorderSprites },
                 { Utils.TileBorder.LeftBottom, lbBorderSprites },
                 { Utils.TileBorder.RightTop, rtBorderSprites },
                 { Utils.TileBorder.RightBottom, rbBorderSprites }

            };

		}

        public void UpdateState()
        {
            var res = 0;            

            foreach (var groundItem in Utils.GroundBorderNears)
            {
                var type = groundItem.Key;
                var borderNears = groundItem.Value;

                // Reset for each corner so bits from the previous corner do not carry over.
                res = 0;
                // finding an index of borders for bordered sprite
                foreach (var item in borderNears)
                {
                    // Env must hold every key listed for the corner, or the indexer throws. Keys
                    // are OR-ed as bits: if only keys 1 and 4 were true, res would be 5.
                    if (Env[item])
                    {
                        res |= item;
                    }
                }

                // borders is indexed by the corner enum's integer value, and corners with no
                // renderer assigned are skipped.
                if (borders[(int)type] == null)
                    continue;

                var borderMask = Utils.GroundBorderMasks[type];
                // The position of res in the mask array selects the sprite at the same position,
                // so each sprite array must be ordered like its mask array. When nothing matches,
                // the corner is tinted clear rather than disabled.
                int index = System.Array.IndexOf(borderMask, res);
                if (index >= 0)
                {
                    borders[(int)type].sprite = borderSprites[type][index];
                    borders[(int)type].color = Color.white;
                }
                else
                {
                    borders[(int)type].color = Color.clear;
                }

            }
        }

	}
}
