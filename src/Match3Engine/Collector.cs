/*
 * Immovable field item that returns its linked slot's chip.
 */
namespace Match3Engine
{
    public class Collector : Immovable
	{
		public Slot slot;		
		
		public override void Initialize()
		{
		}
		
		public override Chip GetChip()
		{
			return slot.GetChip();
		}
	}
}
