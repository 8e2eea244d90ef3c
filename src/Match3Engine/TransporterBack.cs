using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	/*
	 * The class TransporterBack set boundaries for cells.
	 * It could set on single cell
	 *
	 */
	
	public class TransporterBack : MonoBehaviour
	{
		public Slot slot;                       // the cell of transporterBack
		public Transporter transporter;         // the transporter that has that transporterBack
        private BorderedTile tile;
        public bool basedOnTransporterID;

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
		
		// detect transporters around the cell
		// it fills slot array around its cell
		private void DetectBorders()
		{
			if (!slot)
				return;
			
			foreach(KeyValuePair<int,int[]> p  in Utils.DirMap)
			{
                var dir = p.Key;
                var pos = p.Value;

                if (basedOnTransporterID)
                {
                    // search near transporters with the same id
                    tile.Env[dir] = !(FieldAssistant.main.GetTransporters(slot.x + pos[0], slot.y + pos[1]) == transporter.TransportId);

                }
                else
                {
                    // if we found the nearest transporter - then set boundaries
                    tile.Env[dir] = (FieldAssistant.main.GetTransporters(slot.x + pos[0], slot.y + pos[1]) == 0);
                }

			}

            if (basedOnTransporterID)
            {
                foreach (SpriteRenderer sr in tile.borders)
                {
                    sr.sortingOrder += transporter.TransportId;
                }
            }

            tile.UpdateState();
		}
	}
}
