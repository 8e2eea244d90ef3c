/*
 * Holds the completed-levels leaderboard identifiers for Android and iOS.
 */
using UnityEngine.SocialPlatforms;

public static class ConstantsSocial
{
	public static string LEADERBOARD_LEVELS_ID_ANDROID = "YOUR_ANDROID_LEADERBOARD_ID";

	public static string LEADERBOARD_LEVELS_ID_IOS = "completed_levels_ldb";
}
