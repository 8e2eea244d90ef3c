/*
 * Maps an offer's "type" string to a CurrencyType, ignoring case and falling back to RealMoney.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CurrencyTypeExtensions
{
	// ReSharper disable once CollectionNeverUpdated.Local
	private static Dictionary<string, CurrencyType> _currencyTypes = new Dictionary<string, CurrencyType>
	{
		{"$", CurrencyType.RealMoney},
		{"coins", CurrencyType.GameMoney},
		{"group", CurrencyType.Group}
	};

	public static CurrencyType GetCurrencyType(string typeString)
	{
		CurrencyType realType;
		// typeString must not be null, because it is lower-cased first. For example, "Coins" gives
		// GameMoney, while "$" or an unknown string such as "gems" gives RealMoney.
		if (!_currencyTypes.TryGetValue(typeString.ToLower(), out realType))
		{
			// Default value
			realType = CurrencyType.RealMoney;
		}

		return realType;
	}
}
