/*
 * A saved chip state of one pool group: the group name and the stored state for a group.
 */
namespace Pool
{
	public interface ITypeObject
	{
		string Group { get; }

		TypeObject GetTypeData(string group);
	}
}
