/*
 * Obstacle is an immovable piece with a passable flag that never returns a chip.
 */
using UnityEngine;

namespace Match3Engine
{
	public class Obstacle : Immovable
	{
		public Slot slot;
		public bool passable = false;

		void Awake ()
		{

		}

		public override Chip GetChip ()
		{
			return null;
		}

		public override void Initialize ()
		{

		}
	}
}
