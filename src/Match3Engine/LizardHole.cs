/*
 * LizardHole keeps a slot with plus, random and color settings, registers with FieldAssistant
 * while alive and returns its slot's chip.
 */
using UnityEngine;

namespace Match3Engine
{
	public class LizardHole : Immovable
	{
		public Slot slot;
		public bool plus, random;
		public int color;

		void Awake ()
		{
			FieldAssistant.main.CacheItem (this);
		}

		void OnDestroy ()
		{
			FieldAssistant.main.RemoveCachedItem (this);
		}

		public override void Initialize ()
		{

		}

		public override Chip GetChip ()
		{
			return slot.GetChip ();
		}
	}
}
