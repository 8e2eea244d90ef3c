// Stand-in for Google Play Games for Unity (GooglePlayGames, GooglePlayGames.BasicApi): a sign-in stand-in for the
// device's local player. PlayGamesPlatform.Activate makes it Social.Active, as the SDK does. Sign-in
// (localUser.Authenticate) signs the player in as the device's account (id "g" + the device id, name "Player") and calls
// back true; reports (ReportProgress, ReportScore) are kept (PlayGamesPlatform.Reports: "achievement <id> <progress>",
// "score <board> <score>"), logged and call back true while signed in (false before); loads give nothing: all on the
// next frame (Runner.NextFrame). The native UIs (ShowAchievementsUI, ShowLeaderboardUI) log what
// was kept; SignOut signs out. Runner.Reset forgets the sign-in and the reports and puts the plain platform back.
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// <summary>The device's player, once signed in.</summary>
    public class PlayGamesLocalUser : ILocalUser
    {
        private readonly PlayGamesPlatform _platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            _platform = platform;
        }

        public string userName
        {
            get { return authenticated ? "Player" : ""; }
        }

        public string id
        {
            get { return authenticated ? "g" + SystemInfo.deviceUniqueIdentifier : ""; }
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
            get { return _platform.SignedIn; }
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
        private static readonly List<string> Kept = new List<string>();
        private static PlayGamesPlatform _instance;
        private static bool _hooked;

        internal bool SignedIn;

        private readonly PlayGamesLocalUser _localUser;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            // The configuration is ignored here, while in the plugin it sets up the client that
            // sign-in starts.
            _localUser = new PlayGamesLocalUser(this);
        }

        /// <summary>
        /// This only stores the flag, and Runner.Reset clears it. In the plugin it turns on the
        /// plugin's own debug logging.
        /// </summary>
        public static bool DebugLogEnabled { get; set; }

        /// <summary>The achievements and scores reported while signed in, oldest first.</summary>
        public static IList<string> Reports
        {
            get { return Kept; }
        }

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
            SignedIn = false;
            Debug.Log("PlayGamesPlatform.SignOut (stand-in)");
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            Authenticate(user, (bool ok, string error) => { if (callback != null) callback(ok); });
        }

        public void Authenticate(ILocalUser user, Action<bool, string> callback)
        {
            Later(delegate
            {
                SignedIn = true;
                Debug.Log("PlayGamesPlatform (stand-in): signed in as " + _localUser.id);
                if (callback != null)
                    callback(true, null);
            });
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
            Report("achievement " + achievementID + " " + progress, callback);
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
            Report("score " + board + " " + score, callback);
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
            Debug.Log("PlayGamesPlatform.ShowAchievementsUI (stand-in): " + string.Join("; ", Kept.Where(r => r.StartsWith("achievement"))));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGamesPlatform.ShowLeaderboardUI (stand-in): " + string.Join("; ", Kept.Where(r => r.StartsWith("score"))));
        }

        private void Report(string report, Action<bool> callback)
        {
            bool kept = SignedIn;
            if (kept)
                Kept.Add(report);
            Debug.Log("PlayGamesPlatform report " + report + " (stand-in): " + (kept ? "kept" : "not signed in"));
            Answer(callback, kept);
        }

        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            Answer(callback, false);
        }

        /// <summary>
        /// This always gives false, even though LoadScores answers on a later frame. The plugin
        /// reports whether the given leaderboard is still loading.
        /// </summary>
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
            Kept.Clear();
        }
    }
}
