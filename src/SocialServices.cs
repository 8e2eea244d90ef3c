/*
 * Static front for achievements and leaderboards. Init loads achievement ids from a JSON resource
 * once. The platform object is created lazily on first use and is always the Google Play
 * implementation, whatever the device. Completing an achievement finds its ids by enum name,
 * reports it when the platform supports achievements and a user is signed in, and records the
 * outcome in saved progress.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public static class SocialServices
{
    
    /// <summary>
    /// Links one uid, matched against an AchievementIds name, to its Google Play and Game Center
    /// ids.
    /// </summary>
    public struct AchievementData
    {
        public string Uid;
        public string GplayId;
        public string IosId;

        public AchievementData(string id, string gplayId, string iosId)
        {
            Uid = id;
            GplayId = gplayId;
            IosId = iosId;
        }
    }

    /// <summary>
    /// CompleteAchievement matches id.ToString() against each uid, so renaming an entry breaks its
    /// lookup.
    /// </summary>
    public enum AchievementIds
    {
        CompleteTutorial,
        Complete3LevelWithOutFail,
        Complete5LevelWithOutFail,
        Complete10LevelWithOutFail,
        Complete15LevelWithOutFail,
        UseAnyPowerOutsideTutorial,
        UnlockBooster1,
        UnlockBooster2,
        UnlockBooster3,
        UnlockBooster4,
        UnlockBooster5,
        UnlockBooster6,
        RestoreLocation1,
        RestoreLocation2,
        RestoreLocation3,
        UnlockBooster0,
        Complete20LevelWithOutFail,
        RestoreAllCityBuildings,
        UnlockTrowelRocks,
        UnlockTinyboom,
        UnlockDynamiteDestruction,
        UnlockTickingbomb,
        UnlockGrenadeexplosion,
        UnlockElectroBallBlizzard
    }


    private static List<AchievementData> _achievementsData;

    private static ISocialServicePlatform _socialServicesPlatform;

    private static bool _isInit;


    /// <summary>
    /// Must run before CompleteAchievement. Until then _achievementsData is null and the lookup
    /// there throws.
    /// </summary>
    public static void Init()
    {
        if (_isInit)
        {
            return;
        }
        _isInit = true;
        _achievementsData = new List<AchievementData>();
        ParseAchievementsData();
    }

    public static ISocialServicePlatform SocialServicesPlatform
    {
        get
        {
            if (_socialServicesPlatform == null)
            {
                _socialServicesPlatform = GetDefaultSocialServicesPlatform();
            }
            return _socialServicesPlatform;
        }
    }

    private static ISocialServicePlatform GetDefaultSocialServicesPlatform()
    {
       

        return new AndroidGooglePlaySocialServicesPlatform();
    }


    private static void ParseAchievementsData()
    {
        // Expects a TextAsset named achievementsData under Resources, holding a JSON array of
        // objects with uid, gplayId and iosId. If the asset is missing, the cast yields null and
        // .text throws.
        TextAsset achievements = Resources.Load("achievementsData") as TextAsset;
        SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(achievements.text);

        for (int i = 0; i < node.Count; i++)
        {
            string uid = node[i]["uid"];
            string gplayId = node[i]["gplayId"];
            string iosId = node[i]["iosId"];
            AchievementData data = new AchievementData(uid, gplayId, iosId);
            _achievementsData.Add(data);
        }
    }

    public static void PostLevelToLeaderBoard(int level)
    {
        string id = string.Empty;

        // On platforms other than Android and iPhone, id stays empty.
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            id = ConstantsSocial.LEADERBOARD_LEVELS_ID_ANDROID;
        }
        else if(UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
            id = ConstantsSocial.LEADERBOARD_LEVELS_ID_IOS;
        }

        // The score is sent only when signed in, and its result is ignored.
        if (Social.localUser.authenticated)
        {
            Social.Active.ReportScore(level,id,(succes) =>
            {
            });
        }
        
    }

    

    public static void CompleteAchievement(AchievementIds id)
    {
        // An id with no match yields a default struct with null ids, which is still reported.
        AchievementData data = _achievementsData.FirstOrDefault(x => x.Uid == id.ToString());
        if (SocialServicesPlatform.IsAchievementsSupported())
        {
            if (SocialServicesPlatform.IsAuthenticated())
            {
                SocialServicesPlatform.ReportProgress(data, (succes) =>
                {
                    // Records whether the report succeeded, from inside the callback. A signed-out
                    // user gets false recorded, and an unsupported platform records nothing.
                    StorageController.Instance.Progress.CompletedAchievements.Add(new ProgressData.AchievementData()
                    {id = id, value = succes});
                });
            }
            else
            {
                StorageController.Instance.Progress.CompletedAchievements.Add(new ProgressData.AchievementData()
                {id = id, value = false});
            }
        }
    }
}
