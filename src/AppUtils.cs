/*
 * Static helpers for links, device details and the support email. SendEmailToSupport collects
 * progress data, and GetReportIssueMail fills the localized template with the user ID, OS, model,
 * game version, RAM, advertising ID, coins and progress. The log lines returned by LogManager are
 * added, and then SendEmail opens an escaped mailto URI. When no LogManager instance exists,
 * the email opens without any log lines.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class AppUtils
{

	/// <summary>
	/// A Facebook link opens the Facebook app's page URI if the app's package is installed.
	/// Otherwise the given url opens in the browser.
	/// </summary>
	public static void OpenLinkInNewTab(string url, bool isfbLink = false)
	{
        if (!isfbLink)
		    Application.OpenURL(url);
        else
        {
            if (CheckPackageAppIsPresent("com.facebook.katana")) {
                Application.OpenURL("fb://page/100000000000000");
            }
            else
                Application.OpenURL(url);
        }
	}

	public static string GetQueryString()
	{
		int startIndex = Application.absoluteURL.IndexOf("?");

		// Splits on '?' and keeps the second piece. "game.html?a=1?b=2" gives "a=1", and a URL
		// with no '?' gives an empty string.
		return startIndex == -1 ? string.Empty : Application.absoluteURL.Split("?"[0])[1];
	}

	public static void SendEmailToSupport()
	{
		string email = "support@mail.example";
		string subject = Language.Get("SettingsWindow.ReportIssueMail.Subject", "Common");
		var additionalMatch3Data = GameController.Instance.GetMatch3Data(GameController.Instance.GetProgress().Match3Key, Match3Engine.Match3Type.Additional);
		string lastLoadQuestId = Match3Engine.LevelLoadController.QuestId;

		int lastLoadLevelNumber = Match3Engine.LevelLoadController.LevelNumber;

		string body = GetReportIssueMail(GameController.Instance.GetCoins(), additionalMatch3Data.key, additionalMatch3Data.l, lastLoadQuestId, lastLoadLevelNumber);

		if (MonoSingleton<LogSystem.LogManager>.HasInstance)
		{
			// Each returned log line is logged and added to the body on its own line, and the mail
			// opens only after all of them are added.
			MonoSingleton<LogSystem.LogManager>.Instance.UploadToServer((list) =>
			{
				foreach (string str in list)
				{
					Debug.Log(str);
					body += "\n" + str;
				}
				SendEmail(email, subject, body);
			});
		}
		else
		{
			SendEmail(email, subject, body);
		}
	}

	public static void SendEmail(string email, string subject, string body)
	{
		var uri = string.Format("mailto:{0}?subject={1}&body={2}", email, EscapeURL(subject), EscapeURL(body));
		Application.OpenURL(uri);
	}

	public static string EscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

    public static void ShowInviteButton()
    {
    }


    public static void ShowFacebookIdInWeb()
    {
    }

    public static void ShowInternalIdInWeb(string id)
    {
    }

    /// <summary>
    /// Goes through the full installed package list with JNI calls and stops at the first name
    /// equal to package.
    /// </summary>
    static bool CheckPackageAppIsPresent(string package)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject PackageManager = ca.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject appList = PackageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int num = appList.Call<int>("size");
        for (int i = 0; i < num; i++)
        {
            AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", i);
            string packageNew = appInfo.Get<string>("packageName");
            appInfo.Dispose();
            if (packageNew.CompareTo(package) == 0)
                return true;
        }
        return false;
    }

	public static string GetActualUserId(bool forAuth)
	{
		return GameServer.Instance.GetActualId;
	}

	static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Milliseconds since the UTC Unix epoch, truncated by the cast. A time 1.5 seconds after the
	/// epoch gives 1500.
	/// </summary>
	public static long GetCurrentUnixTimestampMillis()
	{
		var now = DateTime.UtcNow;

		var unixTime = now - UnixEpoch;
		return (long)unixTime.TotalMilliseconds;
	}

	public static string GetDeviceModel()
	{
		return SystemInfo.deviceModel;
	}

	public static string GetOperatingSystem()
	{
		return SystemInfo.operatingSystem;
	}

	public static string GetAdvertisingId()
	{
		var res = AndroidUtils.GetAdvertisingId();

		// Falls back to ironSource while the Android callback has not yet stored an ID, or if the
		// stored ID is empty.
		if (string.IsNullOrEmpty(res))
		{
			res = IronSource.Agent.getAdvertiserId();
		}

		return res;
	}

	public static string GetInstallReferrer()
	{
		return AndroidUtils.GetInstallReferrer();
	}

	/// <summary>
	/// Unlike the Android-only pattern, this one has no prefix and Group 0 is the whole match.
	/// "Android OS 8.1.0 / API-27" gives "8.1.0", because "27" has no dot.
	/// </summary>
	private static Regex _osVersionRegex = new Regex(@"\d+\.\d+(\.\d+)?");
	public static string GetMobileOSVersion()
	{
		string version = SystemInfo.operatingSystem;

		Match match = _osVersionRegex.Match(version);

		if (match.Success)
		{
			version = match.Groups[0].Value;
		}

		return version;
	}

	public static string GetScreenResolutionString()
	{
		return string.Format("{0} x {1}", Screen.currentResolution.width, Screen.currentResolution.height);
	}

	/// <summary>
	/// Each ancestor name is put at the front, followed by "/". A "Button" under "Panel" under
	/// "Canvas" gives "Canvas/Panel/Button".
	/// </summary>
	public static string GetFullPathGameObject(GameObject go)
	{
		var stringBuider = new StringBuilder();
		for (var parent = go.transform.parent; parent != null; parent = parent.parent)
		{
			stringBuider.Insert(0, "/");
			stringBuider.Insert(0, parent.name);
		}

		stringBuider.Append(go.name);
		return stringBuider.ToString();
	}

	public static string GetDeviceId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static string GetReportIssueMail(int coins, string match3Key, int level, string last_load_key, int last_load_level)
	{
		var mail = Language.Get("Mail.ReportIssue.Text", "Common");
		// Builds text such as "Progress: key_5; LevelLoadController: q_3 ", with the progress key
		// and level first and the last loaded quest and level second.
		var GEOinfo = string.Format("Progress: {0}_{1}; LevelLoadController: {2}_{3} ", match3Key, level.ToString(), last_load_key, last_load_level.ToString());
		// The template's placeholders 0 to 7 take, in order: user ID, OS, device model, game
		// version, RAM, advertising ID, coins and the progress text.
		var Info = string.Format(mail, GetActualUserId(true), GetOperatingSystem(), GetDeviceModel(), GetGameVersion(), GetRam(), GetAdvertisingId(), coins, GEOinfo);
		return Info;
	}

	public static string GetGameVersion()
	{
        var bundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        // Gives, for example, "1.2.0 (45) bv=3": the application version, the Android version code
        // and the major bundle version.
        return string.Format("{0} ({1}) bv={2}", Application.version, ResourceManager.GetGeneralSettings().androidVersionCode, bundleVersion);
    }

    public static string GetRam()
	{
		// systemMemorySize is already in megabytes, so a 3 GB device gives "3072MB".
		return string.Format("{0}MB", SystemInfo.systemMemorySize);
	}
}
