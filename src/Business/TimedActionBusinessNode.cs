/*
 * Node in the Timed group that creates a TimedActionBusiness from its time array and shared
 * settings, and hands over its upgrade list.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Business
{
	[NodeGroup("Timed")]
	public class TimedActionBusinessNode : TimedBusinessNode
	{
		public override BusinessItem GetBuilding()
		{
			TimedActionBusiness temp = new TimedActionBusiness();
			temp.Init(businessName, time, maxLvl, price, buildType, state, currencyType, type);
			temp.upgrades = upgrades;
			return temp;
		}
	}
}
