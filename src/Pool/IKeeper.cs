/*
 * Holds a state saved from one IMemento and restores it into another.
 */
namespace Pool
{
	public interface IKeeper
	{
		void SaveState(IMemento memento);

		void RestoreState(IMemento memento);
	}
}
