/*
 * Daily node that creates a DailyCurrencyBusiness, passing its income array and income currency
 * along with the shared settings, and hands over its upgrade list.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Business
{
	[NodeGroup("Daily")]
	public class DailyCurrencyBusinessNode : DailyBusinessNode
	{
		public SoftCurrencyType incomeCurrencyType;

		public int[] income;

		public override BusinessItem GetBuilding()
		{
			DailyCurrencyBusiness temp = new DailyCurrencyBusiness();
			temp.Init(businessName, income, maxLvl, price, maxCount, buildType, state, currencyType, incomeCurrencyType, type);
			temp.upgrades = upgrades;
			return temp;
		}
	}
}
