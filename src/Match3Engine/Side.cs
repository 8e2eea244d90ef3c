/*
 * The sides of a slot: the four straight ones and the four diagonals. Null means no side (a plain
 * activation rather than a swap).
 */
namespace Match3Engine
{
	public enum Side
	{
		Null,
		Top,
		Bottom,
		Left,
		Right,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
}
