/*
 * Describes daily bonuses as a list of sets, where each set is a list of reward type and amount
 * pairs. circleStep and circleCount both default to 5.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DailyBonus
{
	[CreateAssetMenu(fileName = "DailyBonusSettings", menuName = "Settings/Daily Bonus/ Settings", order = 0)]
	public class DailyBonusSettings : ScriptableObject
	{
		public int circleStep = 5;
		public int circleCount = 5;
		public List<DailyBonusSet> dailyBonuses = new List<DailyBonusSet>();
	}

	[Serializable]
	public class DailyBonusSet
	{
		public List<DailyBonusData> sets;
	}

	[Serializable]
	public class DailyBonusData
	{
		public RewardType dailyBonusesType;
		public int value;
	}
}
