/*
 * Base ISocialServicePlatform over Unity's Social.Active. Sign-in state, user id and score
 * reporting pass straight through, and Authenticate does nothing. Achievements stay off unless a
 * subclass overrides both support and reporting.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using Assets.Scripts.Analytics;


public class UnityNativeSocialServicesPlatform : ISocialServicePlatform
{


    public virtual void Authenticate(bool isManually = false)
    {
    }

    public bool IsAuthenticated()
    {
        return Social.Active.localUser.authenticated;
    }

    public string GetLocalUserId()
    {
        return Social.Active.localUser.id;
    }

    public virtual void ReportScore(long score, string board, System.Action<bool> callback)
    {
        Social.Active.ReportScore(score, board, callback);
    }

    public virtual bool IsAchievementsSupported()
    {
        return false;
    }

    public virtual void ReportProgress(SocialServices.AchievementData achievementData, Action<bool> callback)
    {
        // SocialServices.CompleteAchievement checks IsAchievementsSupported before calling this,
        // so the base class never reaches it from there.
        throw new NotSupportedException();
    }
}
