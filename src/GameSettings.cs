/*
 * Gathers game tuning values in one asset: hearts, invite and reminder pacing, first-use names,
 * sharing switches, fail deals and speed-up price tiers. Two lookups read from these collections,
 * and IsTest combines the local test flag with the GeneralSettings obtained through
 * ResourceManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSettings : ScriptableObject
{
	[Serializable]
	public struct SharingInfo
	{
		public bool enableShare;
		public bool enableFBShare;
		public bool enableMatch3Share;
		public bool enableZooShare;
	}

	[Serializable]
	public struct LocactionCameraLimits
	{
		public string id;
		public Vector2[] polygon;
	}

	public List<LocactionCameraLimits> locationCameraLimits;
	public int maxHearts;
	public int oneHeartPrice;
	public int heartRecoveryTime;
	public int inviteFriendsMinLevel;
	public int levels_between_invite_friends;
	public int max_display_attempts_invite_friends;
	public int facebook_login_reward_coins;
	public int facebook_reminder_min_level;
	public int levels_between_facebook_reminder;
	public int max_display_attempts_facebook_reminder;
	public int facebook_reminder_button_lifetime;
	[Obsolete("Use GetMaxMatch3Level")]
	public string maxQuest;
	public List<AdditionalMatch3Data> maxMatch3Levels;
	public string fueRecustomizationName;
	public int fueRecustomizationMatch3Level;
	public string fueRecustomizationBuildingName;
	public string fueHistoryPhotosName;
	public int fueHistoryPhotosMatch3Level;
	public SharingInfo sharingSettings;
	public int[] rewardDays;

	[Serializable]
	public struct DealForFail
	{
		public int PackageIndex;
	    public int BombsCount;
	    public int DynamiteCount;
	    public int WarheadsCount;
	    public int LightningCount;
        public int HammerCount;
		public int price;
		public float time;
		public int moves;
	}

	public DealForFail[] failDeals;
	public DealForFail[] lostLizardDeals;

	[Serializable]
	public struct SpeedUpPrice
	{
		public int timeLeft;
		public int priceValue;
	}

	public SpeedUpPrice[] speedUpPrices;

	public Vector2[] GetLocationCameraLimit(string id)
	{
		// List.Find on a list of structs returns a default entry when no id matches, so an unknown
		// id gives a null polygon instead of an exception.
		return locationCameraLimits.Find(x => x.id == id).polygon;
	}

	[SerializeField]
	private bool testFunctionality;
	public bool ScreenNeverSleep;
	public bool activateLocalBonusSystem;
	public bool isFreeQuests;

    public string BundlesPostfixHD = string.Empty;
	public string BundlesPostfixSD = "sd";

	public bool IstestFunctionality
	{
		get { return testFunctionality; }
	}

	/// <summary>
	/// The checks run in a fixed order: server test mode forces true even in production, a
	/// production environment otherwise forces false, and only after both does the serialized flag
	/// count.
	/// </summary>
	public bool IsTest
	{
		get
		{
			if (ResourceManager.GetGeneralSettings().serverTestMode)
			{
				return true;
			}

			if (ResourceManager.GetGeneralSettings().environment == GeneralSettings.Environment.Production)
			{
				return false;
			}

			return testFunctionality;
		}
	}

	/// <summary>
	/// Returns the price of the first tier whose timeLeft is at or below the given time, so the
	/// order of tiers matters. With thresholds 3600 then 600, a timeLeft of 1000 skips the first
	/// tier and returns the second price. Below every threshold, or with no tiers, the price is 0.
	/// </summary>
	public int GetSpeedUpPrice(int timeLeft)
	{
		for (int i = 0; i < speedUpPrices.Length; i++)
		{
			if (timeLeft >= speedUpPrices[i].timeLeft)
			{
				return speedUpPrices[i].priceValue;
			}
		}
		return 0;
	}
}
