/*
 * Holds the constants the network layer uses to build requests: request path pieces, operation
 * names, auth scheme names and timing values. It also has helpers for the server key bytes, the
 * base URL and the fixed platform label.
 */
using UnityEngine;
using System.Text;

public static class ConstantsNetwork
{
	public const string ADD_API_REQUEST = "api/?op=";

	// request
	public const string BUNDLES = "bundles";
	public const string GET_SAVES = "state.load";
	public const string UPLOAD_SAVES = "state.save";
	public const string CHECK = "state.check";
	public const string LOG_ADD = "log.add";
	public const string BUNDLES_LOAD = "bundles/";
	public const string BUNDLES_PATH = "v2-bundles/";

	public const string NEW_API_REQUEST = "v2/";

	public const string SPECIAL_OFFERS = "offers";
	public const string VERSIONS = "versions";
	public const string FB_NOTIFICATIONS = "notifications.enqueue";
	public const string LINK_LOGIN = "link.login";
	public const string LINK_SERVICE = "link.service";

	public const string TRACK_EVENT = "track";
	public const string TRACK_DEPOSIT = "track.deposit";

	public const string TRACK_OFFLINE = "track.offline";
	/// <summary>
	/// Copied into the version field of every OfflineEventsPackDTO, so the server can tell which
	/// format an offline events batch uses.
	/// </summary>
	public const int TRACK_OFFLINE_VERSION = 0x01;

	public const string GIFTS_INCOMING = "gifts.list";
	public const string GIFTS_SEND = "gifts.send";

	public const string GIFTS_ACCEPT = "gifts.accept";

	public const int AUTO_CHECKER_DEFAULT_INTERVAL = 20;

	public const int MAX_SERVER_TIME_SPAN = 40;

	public const string FACEBOOK_AUTH = "Facebook";
	public const string BEARER_AUTH = "Bearer";
	/// <summary>
	/// GameServerOfflineEventsPack puts this before the session id, with a space between them: a
	/// session id of "abc" gives "Session abc".
	/// </summary>
	public const string SESSION_AUTH = "Session";



	/// <summary>
	/// Cache for the encoded key. It stays null until the first GetServerKeyBytes call.
	/// </summary>
	static byte[] _sKeyBytes = null;

	private const string SKEY = "SERVER_KEY_PLACEHOLDER";

	/// <summary>
	/// Encodes SKEY as UTF-8 on the first call and returns that same array on every later call.
	/// Writing into the returned array therefore changes what all later callers get.
	/// </summary>
	public static byte[] GetServerKeyBytes()
	{
		if (_sKeyBytes == null)
		{
			_sKeyBytes = ASCIIEncoding.UTF8.GetBytes(SKEY);
		}
		return _sKeyBytes;
	}

	/// <summary>
	/// Reads the general settings on each call and caches nothing, so a change to the settings
	/// shows up at once.
	/// </summary>
	public static string GetBaseURL()
	{
		return ResourceManager.GetGeneralSettings().GetBaseURL();
	}

	public static string GetBundleType()
	{
		// now we have only android bundles
		return "android";
	}

	public static string GetPlatformType()
	{
		// now we have only android bundles
		return "android";
	}
}
