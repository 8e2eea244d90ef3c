/*
 * Rewarded videos of the garden. Each PlayType has a cooldown: after a video of that type pays
 * out, the next one is available only when the settings' time for the type has passed. The moment
 * each type becomes available again is kept in advertisements (saved by AdvertisementData, as
 * unix time). A video is ready when its type is off cooldown and the network has a video. When the
 * network reports a watched video, the type's cooldown starts, the type's reward in the settings
 * is paid and OnRewardComplete is raised for the type that was shown; the reward pack of the
 * rewarded-video popup is the AdsGifts pack.
 */
using System;
using System.Collections.Generic;
using Gifts;
using UnityEngine;

public class AdvertisementManager : MonoSingleton<AdvertisementManager>
{
    public AdvertisementSettings settings;

    public List<AdvertisementData.SAdvertisement> advertisements = new List<AdvertisementData.SAdvertisement>();

    /// <summary>
    /// The type of the video being shown (or last shown).
    /// </summary>
    public PlayType playType;

    /// <summary>
    /// Whether the business asks the player before showing a video.
    /// </summary>
    public bool showAskPopup = true;

    private IAdvertisement _advertisement;

    private WeightedGiftsPack _rewards;

    public event Action<PlayType> OnRewardComplete;

    /// <summary>
    /// Set when a video for a life was watched; the level reads and clears it for its analytics.
    /// </summary>
    public bool AdViewForLivesBeforeLevel { get; set; }

    /// <summary>
    /// The gifts of the rewarded-video popup, read once from the game's gift packs.
    /// </summary>
    public WeightedGiftsPack rewards
    {
        get
        {
            if (_rewards == null && GameController.HasInstance && GameController.Instance.AllGiftsPacks != null)
            {
                _rewards = GameController.Instance.AllGiftsPacks.GetPack(GiftsConstants.PACK_ADS) as WeightedGiftsPack;
            }
            return _rewards;
        }
    }

    /// <summary>
    /// True when every PlayType has its entry in advertisements.
    /// </summary>
    public bool isFilled
    {
        get
        {
            foreach (PlayType type in Enum.GetValues(typeof(PlayType)))
            {
                if (advertisements.FindIndex(x => x.playType == type) < 0)
                {
                    return false;
                }
            }
            return true;
        }
    }

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);

        // The settings bundle's copy when that bundle is loaded, else the one under Resources.
        if (AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
        {
            settings = AssetBundlesLoader.Instance.GetAdvertisementSettingsAsset(null, GameConstants.PATH_TO_ADVERTISEMENT_SETTINGS);
        }
        if (settings == null)
        {
            settings = ResourceManager.GetAdvertisementSettings();
        }
        FillDefaultList();

        IronSourceRewardedVideo network = new IronSourceRewardedVideo();
        network.Rewarded += OnVideoRewarded;
        _advertisement = network;
        _advertisement.Init();
    }

    /// <summary>
    /// Adds an entry, available at once, for every PlayType that has none.
    /// </summary>
    public void FillDefaultList()
    {
        foreach (PlayType type in Enum.GetValues(typeof(PlayType)))
        {
            if (advertisements.FindIndex(x => x.playType == type) < 0)
            {
                advertisements.Add(new AdvertisementData.SAdvertisement { playType = type, time = 0 });
            }
        }
    }

    /// <summary>
    /// Seconds until a video of this type may be shown again; negative once it may.
    /// </summary>
    public int GetTimeLeftByType(PlayType type)
    {
        int index = advertisements.FindIndex(x => x.playType == type);
        if (index < 0)
        {
            return -1;
        }
        return advertisements[index].time - DateTimeUtils.GetCurrentTime();
    }

    public bool IsReadyByType(PlayType type)
    {
        return GetTimeLeftByType(type) < 0 && _advertisement != null && _advertisement.IsReady;
    }

    public void Show(PlayType type)
    {
        Show(type, null);
    }

    public void Show(PlayType type, string placement)
    {
        if (!IsReadyByType(type))
        {
            Debug.Log("Advertisement " + type + " is not ready");
            return;
        }
        ForceShow(type, placement);
    }

    /// <summary>
    /// Shows a video of this type whether or not its cooldown has passed, if the network has one.
    /// </summary>
    public void ForceShow(PlayType type, string placement)
    {
        if (_advertisement == null || !_advertisement.IsReady)
        {
            Debug.Log("Advertisement " + type + " has no video to show");
            return;
        }
        playType = type;
        _advertisement.Show(placement);
    }

    private void OnVideoRewarded(string placement)
    {
        bool typeHasSettings = settings != null && (int)playType < settings.advertisementSettings.Count;
        int cooldown = typeHasSettings ? settings.GetTime(playType) : 0;
        int index = advertisements.FindIndex(x => x.playType == playType);
        AdvertisementData.SAdvertisement entry = new AdvertisementData.SAdvertisement
        {
            playType = playType,
            time = DateTimeUtils.GetCurrentTime() + cooldown
        };
        if (index < 0)
        {
            advertisements.Add(entry);
        }
        else
        {
            advertisements[index] = entry;
        }

        if (playType == PlayType.ExtraLife)
        {
            AdViewForLivesBeforeLevel = true;
        }

        // The type's reward from the settings (LevelFail's is none: its video replays the level).
        if (typeHasSettings)
        {
            AdvertisementSettings.AdvertisementSettingsItem reward = settings.advertisementSettings[(int)playType];
            BaseReward.CreateRewardByType(reward.type, reward.value).ReceiveReward();
        }

        if (OnRewardComplete != null)
        {
            OnRewardComplete(playType);
        }
    }
}
