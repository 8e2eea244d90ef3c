// Stand-in for the ironSource ads SDK (global IronSource, IronSourceEvents, IronSourcePlacement): an ad network whose
// rewarded video is always ready once IronSource.Agent.init has its app key. showRewardedVideo "plays" it (logged) and
// it finishes on the next frame (Runner.NextFrame), raising onRewardedVideoAdRewardedEvent with the placement shown
// (ironSource's "DefaultRewardedVideo" when none is named). getAdvertiserId() gives "" as on a platform without an
// advertising id. Runner.Reset makes the agent uninitialized again and drops the event's listeners.
using System;
using UnityEngine;
using UnityEngine.StandIn;

public class IronSource
{
    private static readonly IronSource TheAgent = new IronSource();

    private string _appKey;
    private bool _hooked;

    public static IronSource Agent
    {
        get { return TheAgent; }
    }

    public void init(string appKey)
    {
        _appKey = appKey;
        if (!_hooked)
        {
            _hooked = true;
            Runner.Resetting += () =>
            {
                _appKey = null;
                IronSourceEvents.Forget();
            };
        }
        Debug.Log("IronSource.init (stand-in): app key " + appKey + ", a rewarded video is ready");
    }

    public bool isRewardedVideoAvailable()
    {
        return _appKey != null;
    }

    public void showRewardedVideo()
    {
        showRewardedVideo("DefaultRewardedVideo");
    }

    public void showRewardedVideo(string placementName)
    {
        if (_appKey == null)
        {
            Debug.Log("IronSource.showRewardedVideo (stand-in): not initialized, nothing shown");
            return;
        }
        Debug.Log("IronSource.showRewardedVideo(" + placementName + ") (stand-in): playing, rewarded on the next frame");
        Runner.NextFrame(() => IronSourceEvents.RaiseRewarded(new IronSourcePlacement(placementName)));
    }

    public string getAdvertiserId()
    {
        return "";
    }
}

/// <summary>The placement a rewarded video was shown for.</summary>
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

    internal static void Forget()
    {
        onRewardedVideoAdRewardedEvent = null;
    }

    internal static void RaiseRewarded(IronSourcePlacement placement)
    {
        Debug.Log("IronSourceEvents.onRewardedVideoAdRewardedEvent " + placement.getPlacementName() + " (stand-in)");
        if (onRewardedVideoAdRewardedEvent != null)
        {
            onRewardedVideoAdRewardedEvent(placement);
        }
    }
}
