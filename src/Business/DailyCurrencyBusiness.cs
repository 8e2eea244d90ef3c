/*
 * Daily business that pays currency. GetIncome, reached from both Action and CloudAction, adds
 * income[level] in incomeCurrencyType whenever Ready allows, and counts that use toward maxCount.
 */
using UnityEngine;

namespace Business
{
	public class DailyCurrencyBusiness : DailyBusinessItem
	{
		public SoftCurrencyType incomeCurrencyType;
		/// <summary>
		/// One payout per level. Upgrade caps level at maxLvl - 1, so the array needs maxLvl
		/// entries.
		/// </summary>
		public int[] income;

		public DailyCurrencyBusiness() : base()
		{

		}

		public void Init(string name, int[] income, int maxLvl, int price, int maxCount, BuildType buildType, State state, SoftCurrencyType currencyType, SoftCurrencyType incomeCurrencyType, Type type)
		{
			this.name = name;
			this.price = price;
			this.income = income;
			this.maxLvl = maxLvl;
			this.maxCount = maxCount;
			this.buildType = buildType;
			this.state = state;
			this.currencyType = currencyType;
			this.incomeCurrencyType = incomeCurrencyType;
			this.type = type;

			InitPrefab();
		}

		public override void Action()
		{
			GetIncome();
			base.Action();
		}

		public void GetIncome()
		{
			if (Ready())
			{
				// Clearing activeCloud makes the open UIBusinessCloud destroy itself on its next
				// Update. With maxCount 2, two calls pay out on a given day and a third call does
				// nothing.
				activeCloud = false;

				MonoSingleton<GameController>.Instance.AddCurrency(income[level], incomeCurrencyType);
				counter++;

			}
		}

		public override string GetCloudInfo()
		{
			if (Ready())
			{
				return income[level].ToString();
			}
			else
			{
				return "Not ready!";
			}
		}

		public override void CloudAction()
		{
			GetIncome();
			base.Action();
		}
	}
}
