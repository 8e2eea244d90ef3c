/*
 * Time helpers on Unix time: seconds (int) for game timers and saves, milliseconds (long) for
 * server events. Unix times convert to and from UTC DateTime values. IsTimeOfDay tells whether the
 * device's local hour falls in the named part of the day.
 */
using System;

public static class DateTimeUtils
{
	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Current Unix time in whole seconds.
	/// </summary>
	public static int GetCurrentTime()
	{
		return DateTimeToUnixTime(DateTime.UtcNow);
	}

	public static long GetCurrentTimeInMs()
	{
		return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
	}

	/// <summary>
	/// A local or unspecified date is taken as UTC, so a calendar date maps to its midnight UTC.
	/// </summary>
	public static int DateTimeToUnixTime(DateTime dateTime)
	{
		DateTime utc = dateTime.Kind == DateTimeKind.Utc ? dateTime : DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
		return (int)(utc - UnixEpoch).TotalSeconds;
	}

	public static DateTime UnixTimeToDateTime(int unixTime)
	{
		return UnixEpoch.AddSeconds(unixTime);
	}

	/// <summary>
	/// Morning 6-12, Day 12-18, Evening 18-22, Night 22-6, by the device's local hour.
	/// </summary>
	public static bool IsTimeOfDay(TimeOfDay timeOfDay)
	{
		int hour = DateTime.Now.Hour;
		switch (timeOfDay)
		{
			case TimeOfDay.Morning:
				return hour >= 6 && hour < 12;
			case TimeOfDay.Day:
				return hour >= 12 && hour < 18;
			case TimeOfDay.Evening:
				return hour >= 18 && hour < 22;
			case TimeOfDay.Night:
				return hour >= 22 || hour < 6;
			default:
				return false;
		}
	}
}
