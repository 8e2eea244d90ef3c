/*
 * A button handler that holds an Open Graph link built by one of its SetLink methods. When
 * pressed, it shares that link to Facebook through SharingManager.
 */
using UnityEngine;
using UnityEngine.UI;

using Facebook.Unity;
using TMPro;

public class UISharingFacebookButton : MonoBehaviour
{
    #region Public variables

    public FacebookDelegate<IShareResult> callback;

	#endregion

	#region Private variables

	/// <summary>
	/// Empty until a SetLink method runs, and empty again if the chosen sharing type has no Open
	/// Graph entry.
	/// </summary>
	private string link = string.Empty;

	#endregion

	#region Logic

	public void OnShareButtonAction()
    {
        // The press does nothing when no SharingManager exists, whereas the SetLink methods read
        // Instance without this check.
        if ( SharingManager.HasInstance )
        {
            SharingManager.Instance.ShareToFaceBook( link, callback );
        }
    }

    public void SetLinkArea( string enclosure)
    {
        OpenGraphSharingSettings settings = SharingManager.Instance.ogSettings;
        link = settings.GetLinkArea( enclosure );
    }

    public void SetLinkLocation( string location, int day )
    {
        OpenGraphSharingSettings settings = SharingManager.Instance.ogSettings;
        link = settings.GetLinkLocation( location, day );
    }

    public void SetLinkMatch3( string levelKey, Match3Engine.Match3Type levelType, string levelID )
    {
        OpenGraphSharingSettings settings = SharingManager.Instance.ogSettings;
        link = settings.GetLinkMatch3( levelKey, levelType, levelID );
    }

	#endregion
}
