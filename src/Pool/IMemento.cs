/*
 * An object whose state can be taken out as a TypeObject and put back later (see Keeper).
 */
namespace Pool
{
	public interface IMemento
	{
		TypeObject GetMemento();

		void SetMemento(TypeObject memento);
	}
}
