/*
 * Static access to Android device details, cached in static fields. The advertising ID arrives
 * later through a Unity callback, so GetAdvertisingId returns null until that callback has run.
 * The install referrer is read once through JNI, forwarded to the attribution SDK's default
 * instance and then cached. The OS version is taken from SystemInfo.operatingSystem with its
 * prefix removed.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public static class AndroidUtils
{
	/// <summary>
	/// Group 1 holds only the number. "Android OS 10.0.1 / API-29" gives "10.0.1", and a two-part
	/// version such as "8.1" also matches.
	/// </summary>
	private static Regex _osVersionRegex = new Regex(@"Android OS (\d+\.\d+(\.\d+)?)");
	private static Application.AdvertisingIdentifierCallback _onGetAdvertisingId;
	private static bool _installReferrerReceived;
	private static string _installReferrer;
	private static string _advertisingId;

	public static string GetAdvertisingId()
	{
		return _advertisingId;
	}
	
	public static void RequestAdvertisingIdAsync()
	{
		// The delegate is created once and reused for every request.
		if (_onGetAdvertisingId == null)
		{
			_onGetAdvertisingId = OnGetAdvertisingId;
		}
		
		Application.RequestAdvertisingIdentifierAsync(_onGetAdvertisingId);
	}
	
	public static string GetInstallReferrer()
	{
		if (!_installReferrerReceived)
		{
			// The flag is set before the JNI calls, so the referrer is read at most once. If a
			// call throws, later calls skip the read and return the cached value, which may be
			// null.
			_installReferrerReceived = true;
			
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass referrerReceiver;
			referrerReceiver = new AndroidJavaClass("play.war.backoffice.utilities.ReferrerReceiver");
			
			_installReferrer = referrerReceiver.CallStatic<string>("getReferrer", currentActivity);
			
			AndroidJavaClass adjustClass;
			adjustClass = new AndroidJavaClass("com.adjust.sdk.Adjust");
			AndroidJavaObject adjustInstance = adjustClass.CallStatic<AndroidJavaObject>("getDefaultInstance");
			adjustInstance.Call("sendReferrer", _installReferrer);
		}
		
		// Logs "null" when no referrer was obtained.
		Debug.LogFormat("GET INSTALL REFERRER {0}", _installReferrer ?? "null");
		
		return _installReferrer;
	}
	
	public static string GetAndroidOSVersion()
	{
		string version = SystemInfo.operatingSystem;
		
		Match match = _osVersionRegex.Match(version);
		
		if (match.Success)
		{
			version = match.Groups[1].Value;
		}
		
		return version;
	}
	
	private static void OnGetAdvertisingId(string advertisingId, bool trackingEnabled, string errorMsg)
	{
		_advertisingId = advertisingId;
		
		Debug.LogFormat("ADVERTISING ID RECEIVED {0}, {1}, {2}", _advertisingId, trackingEnabled, errorMsg);
	}
}
