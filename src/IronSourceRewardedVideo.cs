/*
 * The rewarded-video network of AdvertisementManager (AdvertisementSource.Supersonic): ironSource.
 * It is ready when the SDK has a rewarded video available, shows it for a placement, and raises
 * Rewarded when the SDK reports that the video was watched to the end.
 */
using System;

public class IronSourceRewardedVideo : IAdvertisement
{
    public const string APP_KEY = "YOUR_IRONSOURCE_APP_KEY";

    private bool _isInitialized;

    public event Action<string> Rewarded;

    public void Init()
    {
        if (_isInitialized)
        {
            return;
        }
        _isInitialized = true;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewarded;
        IronSource.Agent.init(APP_KEY);
    }

    public bool IsReady
    {
        get { return _isInitialized && IronSource.Agent.isRewardedVideoAvailable(); }
    }

    public void Show()
    {
        if (IsReady)
        {
            IronSource.Agent.showRewardedVideo();
        }
    }

    public void Show(string placement)
    {
        if (string.IsNullOrEmpty(placement))
        {
            Show();
            return;
        }
        if (IsReady)
        {
            IronSource.Agent.showRewardedVideo(placement);
        }
    }

    private void OnRewardedVideoAdRewarded(IronSourcePlacement placement)
    {
        if (Rewarded != null)
        {
            Rewarded(placement == null ? null : placement.getPlacementName());
        }
    }
}
