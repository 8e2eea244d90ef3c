/*
 * Asset node that creates a TimedCurrencyBusiness from its income array, income currency and time
 * array plus the shared settings, and hands over its upgrade list.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Business
{
	[CreateAssetMenu(menuName = "Business/TimedCurrency")]
	public class TimedCurrencyBusinessNode : TimedBusinessNode
	{
		public SoftCurrencyType incomeCurrencyType;

		public int[] income;

		public override BusinessItem GetBuilding()
		{
			TimedCurrencyBusiness temp = new TimedCurrencyBusiness();
			temp.Init(businessName, income, time, maxLvl, price, buildType, state, currencyType, incomeCurrencyType, type);
			temp.upgrades = upgrades;
			return temp;
		}
	}
}
