/*
 * Daily action variant whose cloud reads "Ready" or "NotReady" according to the daily limit. Init
 * repeats the parent's field copying and prefab load, and Action and CloudAction add nothing.
 */
using UnityEngine;

namespace Business
{
	public class RouletteDailyActionBusiness : DailyActionBusiness
	{
		public RouletteDailyActionBusiness() : base()
		{

		}

		public override void Init(string name, int maxLvl, int price, int maxCount, BuildType buildType, State state, SoftCurrencyType currencyType, Type type)
		{
			this.name = name;
			this.price = price;
			this.maxLvl = maxLvl;
			this.maxCount = maxCount;
			this.buildType = buildType;
			this.state = state;
			this.currencyType = currencyType;
			this.type = type;

			InitPrefab();
		}

		public override void Action()
		{
			base.Action();
		}

		public override string GetCloudInfo()
		{
			// Calling Ready here can reset the daily counter as a side effect, as in
			// DailyBusinessItem.
			if (Ready())
			{
				return "Ready";
			}
			else
			{
				return "NotReady";
			}
		}

		public override void CloudAction()
		{
			base.CloudAction();
		}
	}
}
