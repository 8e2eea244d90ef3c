/*
 * Makes a loose chip of a given type (the tutorial puts it into a slot itself): a plain chip of
 * a colour, a bomb, a rainbow, jam or an acorn.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
	public static class ChipCreator
	{
		public static Chip GetChip(Constants.ChipType chipType, Vector3 position)
		{
			return FieldAssistant.main.GetNewChipByType((int)chipType, -1, -1, position);
		}
	}
}
