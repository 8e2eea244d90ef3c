/*
 * A ScriptableObject asset holding Open Graph sharing data: one entry per sharing type whose ogUrl
 * is a format string, and icon entries keyed by match-3 level. Each GetLink method picks the entry
 * for its sharing type and fills the ogUrl placeholders with its arguments and the current
 * language. It then prefixes the server base URL, which the ServerLink getter refreshes from the
 * general settings on every read. A missing entry yields an empty string, not null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Facebook.Unity;
using TMPro;

[ CreateAssetMenu( menuName = "Settings/Sharing/OpenGraphSharingSettings" ) ]
public class OpenGraphSharingSettings : ScriptableObject
{
    #region Public variables

    public string hashTag = "#SunCityGreenStory";
    public string templateName = "template.html";
    [SerializeField] private string serverLink = "https://test-server.example/";
    public List<OpenGraphSharingInfoItem> items = new List<OpenGraphSharingInfoItem>();
    public List<OpenGraphMatch3SharingIconItem> match3Icons = new List<OpenGraphMatch3SharingIconItem>();

    #endregion
	#region Properties
    /// <summary>
    /// Each read overwrites the serialized serverLink with the general settings' base URL, so the
    /// inspector value is replaced after the first read.
    /// </summary>
    public string ServerLink
    {
        get
        {
            serverLink = ResourceManager.GetGeneralSettings().GetBaseURL();
            return serverLink;
        }
    }
	#endregion

    #region Logic

    /// <summary>
    /// Returns the first entry whose sharingType matches, or null if none does; later duplicates
    /// are never reached.
    /// </summary>
    public OpenGraphSharingInfoItem GetItem( SharingManager.SharingType sharingType )
    {
        return items.Find( ( OpenGraphSharingInfoItem x ) =>
        {
            return x.sharingType == sharingType;
        } );
    }

    /// <summary>
    /// Both the match-3 type and the key must match; returns null when no entry does.
    /// </summary>
    public OpenGraphMatch3SharingIconItem GetMatch3Icon( Match3Engine.Match3Type match3Type, string match3Key )
    {
        return match3Icons.Find( ( OpenGraphMatch3SharingIconItem x ) =>
        {
            return x.match3Type == match3Type && x.match3Key == match3Key;
        } );
    }

    /// <summary>
    /// ogUrl gets {0} = enclosure and {1} = current language; e.g. ogUrl "area/{0}_{1}.html" with
    /// "lions" and "en" yields base URL + "area/lions_en.html".
    /// </summary>
    public string GetLinkArea( string enclosure )
    {
        OpenGraphSharingInfoItem item = GetItem(SharingManager.SharingType.Enclosure);
        if (item != null)
        {
            return ServerLink + string.Format( item.ogUrl, enclosure, Language.CurrentLanguage() );
        }
        return string.Empty;
    }

    /// <summary>
    /// ogUrl gets {0} = location, {1} = day and {2} = current language.
    /// </summary>
    public string GetLinkLocation( string location, int day )
    {
        OpenGraphSharingInfoItem item = GetItem(SharingManager.SharingType.Location);
        if (item != null)
        {
            return ServerLink + string.Format( item.ogUrl, location, day, Language.CurrentLanguage() );
        }
        return string.Empty;
    }

    /// <summary>
    /// ogUrl gets {0} = level key, {1} = level type (formatted as its enum name), {2} = level ID
    /// and {3} = current language.
    /// </summary>
    public string GetLinkMatch3( string levelKey, Match3Engine.Match3Type levelType, string levelID )
    {
        OpenGraphSharingInfoItem item = GetItem( SharingManager.SharingType.Match3 );
        if ( item != null )
        {
            return ServerLink + string.Format( item.ogUrl, levelKey, levelType, levelID, Language.CurrentLanguage() );
        }
        return string.Empty;
    }

    #endregion
}

/// <summary>
/// GetItem matches entries on sharingType; the ogUrl placeholders depend on which GetLink method
/// uses the entry.
/// </summary>
[System.Serializable]
public class OpenGraphSharingInfoItem
{
    public SharingManager.SharingType sharingType;
    public string ogTitle;
    public string ogUrl;
    public string ogImagePath;
    public string ogDescription;
    public string ogAppId = "YOUR_FACEBOOK_APP_ID";
    public string ogType = "website";
    public string ogSiteName = "Sun City: Creen Story";
}

/// <summary>
/// Icon entries are looked up by the pair of match3Type and match3Key.
/// </summary>
[System.Serializable]
public class OpenGraphMatch3SharingIconItem
{
    public Match3Engine.Match3Type match3Type;
    public string match3Key;

    public string match3IconPath;
}
