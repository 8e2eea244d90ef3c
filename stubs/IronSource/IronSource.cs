// Stand-in for the ironSource ads SDK (global IronSource, IronSourceEvents, IronSourcePlacement): inert, no ad is
// ever ready. IronSource.Agent.init keeps the app key (logged); isRewardedVideoAvailable() is false, so
// showRewardedVideo shows nothing and onRewardedVideoAdRewardedEvent never fires; getAdvertiserId() gives "" as on
// a platform without an advertising id.
using System;
using UnityEngine;

public class IronSource
{
    private static readonly IronSource TheAgent = new IronSource();

    private string _appKey;

    public static IronSource Agent
    {
        get { return TheAgent; }
    }

    public void init(string appKey)
    {
        _appKey = appKey;
        Debug.Log("IronSource.init (stand-in): app key " + appKey + ", no ads");
    }

    public bool isRewardedVideoAvailable()
    {
        return false;
    }

    public void showRewardedVideo()
    {
        Debug.Log("IronSource.showRewardedVideo (stand-in): no video available");
    }

    public void showRewardedVideo(string placementName)
    {
        Debug.Log("IronSource.showRewardedVideo(" + placementName + ") (stand-in): no video available");
    }

    public string getAdvertiserId()
    {
        return "";
    }
}

/// <summary>The placement a rewarded video was shown for (never raised here).</summary>
public class IronSourcePlacement
{
    private readonly string _placementName;

    public IronSourcePlacement(string placementName)
    {
        _placementName = placementName;
    }

    public string getPlacementName()
    {
        return _placementName;
    }
}

public static class IronSourceEvents
{
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
}
