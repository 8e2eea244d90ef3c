/*
 * Game Center version of the Unity Social platform. It signs in only when no user is authenticated
 * yet, and reports achievements under their iOS id.
 */
using Assets.Scripts.Analytics;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class IOSGameCenterSocialServicesPlatform : UnityNativeSocialServicesPlatform
{
    public IOSGameCenterSocialServicesPlatform()
    {
    }

    public override void Authenticate(bool isManually = false)
    {
        if (!Social.Active.localUser.authenticated)
        {
            
            // The result is ignored; sign-in state is read later from Social.Active.localUser.
            Social.Active.localUser.Authenticate((x) =>
            {
            });


        }
    }

    public override bool IsAchievementsSupported()
    {
        return true;
    }

    public override void ReportProgress(SocialServices.AchievementData achievementData, System.Action<bool> callback)
    {
        // A progress of 100.0 marks the achievement as complete.
        Social.Active.ReportProgress(achievementData.IosId, 100.0, callback);
    }

    public override void ReportScore(long score, string board, System.Action<bool> callback)
    {
        Social.Active.ReportScore(score, board, callback);


    }


}
