/*
 * Which edge piece of a slot's frame a SlotBorder draws: the sides, the outer and inner corners,
 * and the bridges between two slots that touch only at a corner.
 */
namespace Match3Engine
{
	public enum BorderType
	{
		Bottom,
		Top,
		Left,
		Right,
		BottomLeft,
		BottomRight,
		TopLeft,
		TopRight,
		BottomLeftIn,
		BottomRightIn,
		TopLeftIn,
		TopRightIn,
		RightBridge,
		LeftBridge,
		TopBridge,
		BottomBridge
	}
}
