/*
 * Ids of the collectable items that are not plain chips, in the same id space as the chip ids the
 * level tasks count (see Constants.ChipType): jam (knot), hidden elements, gems from the ground,
 * lizards and fireworks. None (0) means no item, as in CollectItemData.idSign.
 */
namespace Match3Engine
{
	public enum ItemType
	{
		None = 0,
		Knot = 8,
		HiddenElement = 11,
		Gem = 12,
		Lizard = 15,
		Firework = 30
	}
}
