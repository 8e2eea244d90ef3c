/*
 * Each GetBuilding call creates a new RouletteDailyActionBusiness, initialised from this asset's
 * serialized fields, and hands it the node's upgrades.
 */
using UnityEngine;

namespace Business
{
	[CreateAssetMenu(menuName = "Business/RouletteDailyAction")]
	public class RouletteDailyActionBusinessNode : DailyActionBusinessNode
	{
		public override BusinessItem GetBuilding()
		{
			RouletteDailyActionBusiness temp = new RouletteDailyActionBusiness();
			temp.Init(businessName, maxLvl, price, maxCount, buildType, state, currencyType, type);
			temp.upgrades = upgrades;
			return temp;
		}
	}
}
