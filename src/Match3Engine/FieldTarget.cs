/*
 * What a field is played for.
 */
namespace Match3Engine
{
	public enum FieldTarget
	{
		None,
		Collect
	}
}
