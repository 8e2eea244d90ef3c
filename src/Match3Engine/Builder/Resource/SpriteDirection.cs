/*
 * The direction a directional sprite was drawn for; the other directions are made by rotating or
 * flipping it.
 */
namespace Match3Engine.Builder.Resource
{
	public enum SpriteDirection
	{
		Down,
		Left,
		Up,
		Right
	}
}
