// Stand-in for Google Play Games for Unity (GooglePlayGames, GooglePlayGames.BasicApi): a sign-in stand-in that
// answers "not signed in". PlayGamesPlatform.Activate makes it Social.Active, as the SDK does. Sign-in
// (localUser.Authenticate) calls back false, reports (ReportProgress, ReportScore) call back false, loads give
// nothing: all on the next frame (Runner.NextFrame). localUser.authenticated stays false; the native UIs
// (ShowAchievementsUI, ShowLeaderboardUI) and SignOut only log. Runner.Reset puts the plain platform back.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    /// <summary>The signed-in player: never signed in here.</summary>
    public class PlayGamesLocalUser : ILocalUser
    {
        private readonly PlayGamesPlatform _platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            _platform = platform;
        }

        public string userName
        {
            get { return ""; }
        }

        public string id
        {
            get { return ""; }
        }

        public bool isFriend
        {
            get { return false; }
        }

        public UserState state
        {
            get { return UserState.Offline; }
        }

        public Texture2D image
        {
            get { return null; }
        }

        public IUserProfile[] friends
        {
            get { return new IUserProfile[0]; }
        }

        public bool authenticated
        {
            get { return false; }
        }

        public bool underage
        {
            get { return false; }
        }

        public void Authenticate(Action<bool> callback)
        {
            _platform.Authenticate(this, callback);
        }

        public void Authenticate(Action<bool, string> callback)
        {
            _platform.Authenticate(this, callback);
        }

        public void LoadFriends(Action<bool> callback)
        {
            _platform.LoadFriends(this, callback);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private const string NotSignedIn = "Not signed in to Google Play Games (stand-in)";

        private static PlayGamesPlatform _instance;
        private static bool _hooked;

        private readonly PlayGamesLocalUser _localUser;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            _localUser = new PlayGamesLocalUser(this);
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PlayGamesPlatform(new PlayGamesClientConfiguration());
                return _instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Hook();
            _instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Hook();
            Debug.Log("PlayGamesPlatform.Activate (stand-in)");
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public void SignOut()
        {
            Debug.Log("PlayGamesPlatform.SignOut (stand-in): not signed in");
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            Debug.Log("PlayGamesPlatform (stand-in): sign-in fails");
            Answer(callback, false);
        }

        public void Authenticate(ILocalUser user, Action<bool, string> callback)
        {
            Debug.Log("PlayGamesPlatform (stand-in): sign-in fails");
            if (callback != null)
                Later(delegate { callback(false, NotSignedIn); });
        }

        public void LoadFriends(ILocalUser user, Action<bool> callback)
        {
            Answer(callback, false);
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            Answer(callback, new IUserProfile[0]);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("PlayGamesPlatform.ReportProgress " + achievementID + " " + progress + " (stand-in): not signed in");
            Answer(callback, false);
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            Answer(callback, new IAchievementDescription[0]);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            Answer(callback, new IAchievement[0]);
        }

        public IAchievement CreateAchievement()
        {
            return new UnityEngine.SocialPlatforms.Impl.Achievement();
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("PlayGamesPlatform.ReportScore " + score + " to " + board + " (stand-in): not signed in");
            Answer(callback, false);
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            Answer(callback, new IScore[0]);
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new UnityEngine.SocialPlatforms.Impl.Leaderboard();
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGamesPlatform.ShowAchievementsUI (stand-in): not signed in");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGamesPlatform.ShowLeaderboardUI (stand-in): not signed in");
        }

        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            Answer(callback, false);
        }

        public bool GetLoading(ILeaderboard board)
        {
            return false;
        }

        private static void Answer<T>(Action<T> callback, T value)
        {
            if (callback != null)
                Later(delegate { callback(value); });
        }

        private static void Later(Action action)
        {
            Hook();
            Runner.NextFrame(action);
        }

        private static void Hook()
        {
            if (_hooked)
                return;
            _hooked = true;
            Runner.Resetting += Forget;
        }

        private static void Forget()
        {
            if (_instance != null && ReferenceEquals(Social.Active, _instance))
                Social.Active = new Local();
            _instance = null;
            DebugLogEnabled = false;
        }
    }
}
