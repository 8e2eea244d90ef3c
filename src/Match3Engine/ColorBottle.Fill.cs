/*
 * The colour bottle's fill animation: it plays whenever the liquid starts to rise (a full bottle
 * plays its crash animation instead).
 */
using UnityEngine;

namespace Match3Engine
{
	public partial class ColorBottle
	{
		private void OnProccessingStart(LiquidBottle bottle)
		{
			if (anim != null && !bottle.Filled)
			{
				anim.Play(ColorBottleFilleAnimation);
			}
		}
	}
}
