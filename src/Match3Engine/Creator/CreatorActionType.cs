/*
 * What a level creator tool does to the slot it is used on: add its item, remove it, or toggle it.
 */
namespace Match3Engine.Creator
{
	public enum CreatorActionType
	{
		Add,
		Remove,
		Toggle
	}
}
