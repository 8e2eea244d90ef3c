/*
 * The direction a moving block (lawnmower, drill) travels across the board. The values are stored
 * in the level data (lawnmowerDirection), -1 meaning none.
 */
namespace Match3Engine
{
	public enum MoveDirection
	{
		Up = 0,
		Right = 1,
		Down = 2,
		Left = 3
	}
}
