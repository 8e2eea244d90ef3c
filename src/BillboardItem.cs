/*
 * A billboard that shows the sprite and link given to SetModel. Clicking it with a non-empty link
 * opens a popup asking whether to go to the application, and on Accepted it sends an analytics
 * event and opens the link as a URL.
 */
using Assets.Scripts.Analytics;
using UnityEngine;

public class BillboardItem : MonoBehaviour
{
    public int locationNumber;

    public BillboardType billboardType;

    public SpriteRenderer banner;

    public GameObject billboardItemPivot;

    private string _link;

    public void OnButtonFollowLinkClick()
    {
        // A null or empty link, as before SetModel is called, makes the click do nothing.
        if (!string.IsNullOrEmpty(_link))
        {
            var window = UIMainController.Instance.GetWindow<UIAskAdsPopup>("OurApplicationsPopup");
            window.context.text = Language.Get("GoToOurApplication.Main", "Common");
            window.OpenPopup(OnAccepted);
        }
    }

    public void SetModel(string link, Sprite sprite)
    {
        banner.sprite = sprite;
        _link = link;
    }

    private void OnAccepted(PopupCallbackParameters param)
    {
        if (param.CallbackType == PopupCallbackType.Accepted)
        {
			DevToDevEventsSender.ZooAd();
			Application.OpenURL(_link);
        }
    }
}
