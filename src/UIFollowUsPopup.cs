/*
 * Popup whose follow button opens the page and records in saved progress that the player followed.
 */
using Assets.Scripts.Core;

public class UIFollowUsPopup : UIPopupWindow
{
    public void FollowButtonAction()
    {
        AppUtils.OpenLinkInNewTab("https://www.facebook.com/Example-Garden-Page-000000000000000/", false);
        StorageController.Instance.Progress.EverFollowUs = true;
    }
}
