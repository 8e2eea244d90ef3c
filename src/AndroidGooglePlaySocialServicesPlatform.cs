/*
 * Routes social-service calls on Android to Google Play Games. Sign-in goes through GplayServices,
 * and achievements are reported under their Google Play id.
 */
using Assets.Scripts.Analytics;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class AndroidGooglePlaySocialServicesPlatform : UnityNativeSocialServicesPlatform
{
    public AndroidGooglePlaySocialServicesPlatform()
    {
       
    }

    public override void Authenticate(bool isManually = false)
    {

        // No callback is passed. The sign-in result only shows up later in the shared
        // Social.Active user state.
        GplayServices.InitAndConnect(isManually,null);
        
    }

    public override bool IsAchievementsSupported()
    {
        return true;
    }

    public override void ReportProgress(SocialServices.AchievementData achievementData, System.Action<bool> callback)
    {
        // A progress of 100.0 marks the achievement as fully unlocked.
        Social.Active.ReportProgress(achievementData.GplayId, 100.0, callback);
    }
}
