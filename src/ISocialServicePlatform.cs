/*
 * Social platform contract: authentication, local user id, and score and achievement reporting
 * with bool callbacks; AchievementData is reached through the static import of SocialServices.
 */
using System;
using static SocialServices;

public interface ISocialServicePlatform
{
    bool IsAuthenticated();
    
    void Authenticate(bool isManually = false);

    string GetLocalUserId();
    
    void ReportScore(long score, string board, Action<bool> callback);

    bool IsAchievementsSupported();
    
    void ReportProgress(AchievementData achievementData, Action<bool> callback);
}
