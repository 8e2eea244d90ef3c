/*
 * Node in the Daily group that creates a DailyActionBusiness with its maximum count and hands over
 * its upgrade list.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Business
{
	[NodeGroup("Daily")]
	public class DailyActionBusinessNode : DailyBusinessNode
	{
		public override BusinessItem GetBuilding()
		{
			DailyActionBusiness temp = new DailyActionBusiness();
			temp.Init(businessName, maxLvl, price, maxCount, buildType, state, currencyType, type);
			temp.upgrades = upgrades;
			return temp;
		}
	}
}
