/*
 * Snapshots the five lock flags of a Chip so they can be written back later. Capture them through
 * the constructor or Set, and copy them back with Restore.
 */
namespace Match3Engine.Tools
{
	public class ChipDef
	{
		private bool _lockSwap;
		private bool _lockDestroy;
		private bool _lockGravity;
		private bool _lockMatch;
		private bool _lockReplace;
		
		public ChipDef()
		{
		}
		
		public ChipDef(Chip chip)
		{
			_lockSwap = chip.lockSwap;
			_lockDestroy = chip.lockDestroy;
			_lockGravity = chip.lockGravity;
			_lockMatch = chip.lockMatch;
			_lockReplace = chip.lockReplace;

		}
		
		public void Set(Chip chip)
		{
			_lockSwap = chip.lockSwap;
			_lockDestroy = chip.lockDestroy;
			_lockGravity = chip.lockGravity;
			_lockMatch = chip.lockMatch;
			_lockReplace = chip.lockReplace;
			
		}
		
		/// <summary>
		/// The target can be a different chip from the one captured, and all five flags are
		/// overwritten. A ChipDef made with the empty constructor writes false to each flag.
		/// </summary>
		public void Restore(Chip chip)
		{
			chip.lockSwap = _lockSwap;
			chip.lockDestroy = _lockDestroy;
			chip.lockGravity = _lockGravity;
			chip.lockMatch = _lockMatch;
			chip.lockReplace = _lockReplace;
			
		}
		

	}
}
