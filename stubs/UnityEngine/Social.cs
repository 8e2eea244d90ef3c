// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: the plain platform (Local, as Unity's own) signs the
// device's player in (Authenticate answers true, localUser.authenticated turns true), keeps the achievements and scores
// reported while signed in (Local.Reports) and answers true, loads give nothing, and the native UIs do nothing.
// Social.Active may be replaced (as a social SDK does when it activates).
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online = 0, OnlineAndAway = 1, OnlineAndBusy = 2, Offline = 3, Playing = 4 }

    public enum UserScope { Global = 0, FriendsOnly = 1 }

    public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }

    public struct Range
    {
        public int from;
        public int count;

        public Range(int fromValue, int valueCount)
        {
            from = fromValue;
            count = valueCount;
        }
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }

    public interface IScore
    {
        void ReportScore(Action<bool> callback);
        string leaderboardID { get; set; }
        long value { get; set; }
        DateTime date { get; }
        string formattedValue { get; }
        string userID { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        void SetUserFilter(string[] userIDs);
        void LoadScores(Action<bool> callback);
        bool loading { get; }
        string id { get; set; }
        UserScope userScope { get; set; }
        Range range { get; set; }
        TimeScope timeScope { get; set; }
        IScore localUserScore { get; }
        uint maxRange { get; }
        IScore[] scores { get; }
        string title { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
        void Authenticate(ILocalUser user, Action<bool, string> callback);
        void LoadFriends(ILocalUser user, Action<bool> callback);
        void LoadScores(ILeaderboard board, Action<bool> callback);
        bool GetLoading(ILeaderboard board);
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile : IUserProfile
    {
        protected string m_UserName = "Uninitialized";
        protected string m_ID = "0";
        protected bool m_IsFriend;
        protected UserState m_State = UserState.Offline;
        protected Texture2D m_Image;

        public string userName { get { return m_UserName; } }
        public string id { get { return m_ID; } }
        public bool isFriend { get { return m_IsFriend; } }
        public UserState state { get { return m_State; } }
        public Texture2D image { get { return m_Image; } }
        public override string ToString() { return id + " - " + userName + " - " + isFriend + " - " + state; }
    }

    public class LocalUser : UserProfile, ILocalUser
    {
        private IUserProfile[] m_Friends = new IUserProfile[0];
        private bool m_Underage;
        internal bool m_Authenticated;

        public void Authenticate(Action<bool> callback) { ActivePlatform.Instance.Authenticate(this, callback); }
        public void Authenticate(Action<bool, string> callback) { ActivePlatform.Instance.Authenticate(this, callback); }
        public void LoadFriends(Action<bool> callback) { ActivePlatform.Instance.LoadFriends(this, callback); }
        public IUserProfile[] friends { get { return m_Friends; } }
        public bool authenticated { get { return m_Authenticated; } }
        public bool underage { get { return m_Underage; } }
    }

    public class Achievement : IAchievement
    {
        public Achievement() : this("unknown", 0.0) { }
        public Achievement(string id, double percentCompleted)
        {
            this.id = id;
            this.percentCompleted = percentCompleted;
        }

        public void ReportProgress(Action<bool> callback) { ActivePlatform.Instance.ReportProgress(id, percentCompleted, callback); }
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return false; } }
        public bool hidden { get { return false; } }
        public DateTime lastReportedDate { get { return DateTime.MinValue; } }
    }

    public class Score : IScore
    {
        public Score() : this("unkown", -1L) { }
        public Score(string leaderboardID, long value)
        {
            this.leaderboardID = leaderboardID;
            this.value = value;
        }

        public void ReportScore(Action<bool> callback) { ActivePlatform.Instance.ReportScore(value, leaderboardID, callback); }
        public string leaderboardID { get; set; }
        public long value { get; set; }
        public DateTime date { get { return DateTime.Now; } }
        public string formattedValue { get { return value.ToString(); } }
        public string userID { get { return string.Empty; } }
        public int rank { get { return 0; } }
    }

    public class Leaderboard : ILeaderboard
    {
        private string[] m_UserIDs = new string[0];

        public Leaderboard()
        {
            id = "Invalid";
            range = new Range(1, 10);
            userScope = UserScope.Global;
            timeScope = TimeScope.AllTime;
        }

        public void SetUserFilter(string[] userIDs) { m_UserIDs = userIDs ?? new string[0]; }
        public void LoadScores(Action<bool> callback) { ActivePlatform.Instance.LoadScores(this, callback); }
        public bool loading { get { return ActivePlatform.Instance.GetLoading(this); } }
        public string id { get; set; }
        public UserScope userScope { get; set; }
        public Range range { get; set; }
        public TimeScope timeScope { get; set; }
        public IScore localUserScore { get { return null; } }
        public uint maxRange { get { return 0; } }
        public IScore[] scores { get { return new IScore[0]; } }
        public string title { get { return string.Empty; } }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // The platform of the stand-in device: its player signs in, and what is reported while signed in is kept.
    public class Local : ISocialPlatform
    {
        private static readonly Impl.LocalUser s_LocalUser = new Impl.LocalUser();

        /// <summary>The achievements ("achievement id progress") and scores ("score board value") reported, oldest first.</summary>
        public static readonly System.Collections.Generic.List<string> Reports = new System.Collections.Generic.List<string>();

        public ILocalUser localUser { get { return s_LocalUser; } }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { if (callback != null) callback(new IUserProfile[0]); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Report("achievement " + achievementID + " " + progress, callback); }
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
        public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
        public IAchievement CreateAchievement() { return new Impl.Achievement(); }
        public void ReportScore(long score, string board, Action<bool> callback) { Report("score " + board + " " + score, callback); }
        public void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }
        public ILeaderboard CreateLeaderboard() { return new Impl.Leaderboard(); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
        public void Authenticate(ILocalUser user, Action<bool> callback) { Authenticate(user, (ok, error) => { if (callback != null) callback(ok); }); }
        public void Authenticate(ILocalUser user, Action<bool, string> callback)
        {
            s_LocalUser.m_Authenticated = true;
            Debug.Log("Social (stand-in): the local player signed in");
            if (callback != null) callback(true, null);
        }
        public void LoadFriends(ILocalUser user, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadScores(ILeaderboard board, Action<bool> callback) { if (callback != null) callback(false); }
        public bool GetLoading(ILeaderboard board) { return false; }

        /// <summary>
        /// Forget has no counterpart in Unity's Local. The signed-in flag and Reports are static,
        /// so they are shared by every Local instance and outlast a replaced Social.Active. Forget
        /// signs the shared user out and empties Reports.
        /// </summary>
        internal static void Forget()
        {
            s_LocalUser.m_Authenticated = false;
            Reports.Clear();
        }

        private static void Report(string report, Action<bool> callback)
        {
            bool kept = s_LocalUser.m_Authenticated;
            if (kept) Reports.Add(report);
            Debug.Log("Social report " + report + " (stand-in): " + (kept ? "kept" : "not signed in"));
            if (callback != null) callback(kept);
        }
    }

    internal static class ActivePlatform
    {
        private static ISocialPlatform s_Active;

        internal static ISocialPlatform Instance
        {
            get
            {
                // Reading Instance with nothing assigned always creates a Local platform and keeps
                // it, whatever the build target. Unity instead first picks the platform of the
                // build target, such as Game Center on iOS.
                if (s_Active == null) s_Active = new Local();
                return s_Active;
            }
            set { s_Active = value; }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    /// <summary>
    /// This stub offers only Active, localUser and ShowLeaderboardUI. Unity's Social also forwards
    /// ReportProgress, ReportScore, LoadAchievements, ShowAchievementsUI, CreateLeaderboard and
    /// more to Active. In this stub those calls must go through Social.Active.
    /// </summary>
    public static class Social
    {
        public static ISocialPlatform Active
        {
            get { return ActivePlatform.Instance; }
            set { ActivePlatform.Instance = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
