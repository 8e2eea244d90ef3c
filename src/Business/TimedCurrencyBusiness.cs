/*
 * Timer-gated business that pays currency. GetIncome, used by both Action and CloudAction, credits
 * income[level] when Ready, animates the on-screen counter from the old balance to the new total,
 * restarts the timer and clears activeCloud. Init caches the game window's currency controller, so
 * the "GameUI" window must exist when Init runs.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

namespace Business
{
	public class TimedCurrencyBusiness : TimedBusinessItem
	{
		public SoftCurrencyType incomeCurrencyType;
		public int[] income;

		private UICurrencyController currencyController;
		
		public TimedCurrencyBusiness() : base()
		{
		}

		public void Init(string name, int[] income, int[] time, int maxLvl, int price, BuildType buildType, State state, SoftCurrencyType currencyType, SoftCurrencyType incomeCurrencyType, Type type)
		{
			this.name = name;
			this.price = price;
			this.income = income;
			this.time = time;
			this.maxLvl = maxLvl;
			this.buildType = buildType;
			this.state = state;
			this.currencyType = currencyType;
			this.incomeCurrencyType = incomeCurrencyType;
			this.type = type;

			currencyController = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").currencyController;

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
				int old = MonoSingleton<GameController>.Instance.GetCurrency(incomeCurrencyType);
				int newValue = income[level];
				// The animation length scales with the payout: 100 units give a 5-second tween,
				// since DOTween durations are in seconds.
				float time = income[level] * 0.05f;
				UICurrencyItem currency = currencyController.GetCurrencyItem(incomeCurrencyType);
				// The tween only rewrites the counter text, ending at old + newValue; the real
				// balance is changed by AddCurrency on the next line.
				var tween = DOTween.To(() => old, (x) => currency.SetText(x.ToString()), old + newValue, time);

				MonoSingleton<GameController>.Instance.AddCurrency(newValue, incomeCurrencyType);

				KeyValuePair<int, string> parseResult = AnalyticsConstants.GetProductByCurrency(incomeCurrencyType);

				// Resetting startTime restarts the wait. Without it, Ready would stay true and
				// every call would pay again.
				startTime = DateTimeUtils.GetCurrentTime();
				activeCloud = false;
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
			base.CloudAction();
		}
	}
}
