/*
 * Asset listing the business nodes. SetBusinessItems appends one new item per node, in list order,
 * and upgradeFUEKey names the FUE shown after building.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Business
{

	[CreateAssetMenu(menuName = "Business/BusinessSettings")]
	public class BusinessSettings : ScriptableObject
	{
		public List<BusinessNode> businessList = new List<BusinessNode>();

		public string upgradeFUEKey = "upgrade_business";

		public void SetBusinessItems(List<BusinessItem> list)
		{
			foreach (var item in businessList)
			{
				list.Add(item.GetBuilding());
			}
		}
	}
}
