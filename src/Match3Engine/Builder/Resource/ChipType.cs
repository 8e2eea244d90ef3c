/*
 * Ids of the bonus items that builder-made pieces (bottles, coloured items) hand to the level
 * logic when they are collected. They share the id space of Constants.ChipType.
 */
namespace Match3Engine.Builder.Resource
{
	public enum ChipType
	{
		Bonus_ClearCell = 40,
		Bonus_ColoredItem = 42,
		UI_EnergyFly = 43
	}
}
