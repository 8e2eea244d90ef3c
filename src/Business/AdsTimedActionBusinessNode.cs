/*
 * Asset node that builds an AdsTimedActionBusiness from its fields and gives it the node's upgrade
 * list.
 */
using UnityEngine;

namespace Business
{
	[CreateAssetMenu(menuName = "Business/AdsTimedAction")]
	public class AdsTimedActionBusinessNode : TimedActionBusinessNode
	{
		public override BusinessItem GetBuilding()
		{
			AdsTimedActionBusiness temp = new AdsTimedActionBusiness();
			temp.Init(businessName, time, maxLvl, price, buildType, state, currencyType, type);
			temp.upgrades = upgrades;
			return temp;
		}
	}
}
