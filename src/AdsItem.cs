/*
 * Shows or hides the pivot object depending on whether the advertisement manager reports an ad of
 * playType as ready, with no manager counting as not ready. The check runs on enable and then
 * about every five seconds from Update. A click opens the ask-ads popup, and only an Accepted
 * answer asks the manager to show that ad type.
 */
using UnityEngine;

public class AdsItem : MonoBehaviour
{
    public PlayType playType;

    public GameObject pivot;

    private const float updateTime = 5f;

    /// <summary>
    /// Starts at the interval, but the test below is strictly greater, so the first Update only
    /// adds one frame's delta and the second refreshes (5 + 0.016 &gt; 5).
    /// </summary>
    private float _timeHasPassed = 5f;

    private void OnEnable()
    {
        UpdateState();
    }

    private void Update()
    {
        if (_timeHasPassed > updateTime)
        {
            _timeHasPassed = 0;
            UpdateState();
        }

        _timeHasPassed += Time.deltaTime;
    }

    public void OnShowButtonClick()
    {
        Debug.LogError("Deprecated AdsItem OnShowButtonClick");
        var window = UIMainController.Instance.GetWindow<UIAskAdsPopup>("AskAdsPopup");
        window.context.text = Language.Get("AskAdsPopup.Main", "Common");
        window.OpenPopup(OnAccepted);
    }

    private void UpdateState()
    {
        if (MonoSingleton<AdvertisementManager>.Instance != null)
        {
            pivot.SetActive(MonoSingleton<AdvertisementManager>.Instance.IsReadyByType(playType));
        }
        else
        {
            pivot.SetActive(false);
        }
    }

    private void OnAccepted(PopupCallbackParameters param)
    {
        if (param.CallbackType == PopupCallbackType.Accepted)
        {                        
            MonoSingleton<AdvertisementManager>.Instance.Show(playType);
        }
    }
}
