/*
 * Wraps the Facebook SDK for the game. It starts the SDK, logs the player in with read
 * permissions, loads and caches friend and invitable-friend lists through Graph API calls, sends
 * app requests for invites and lives, and decides from level progress when invite and sign-in
 * reminder popups appear. Login state and the friend caches live in static fields. Several
 * callbacks are one-shot: OnFbLogin, OnFacebookFriendsReady, OnFacebookInvitableFriendsReady and
 * _internalFbLoginCallBack are nulled after they fire, so callers must set them again before each
 * request. Login results flow into FacebookOnLogin, which updates the server, grants any reward,
 * reloads friends, fires OnFbLogin and then runs the pending action that a TryOpen* method queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.Core;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;
using Object = System.Object;

public static class FacebookActions
{
    private const string FRIENDS_NOTIFICATION_TEXT_KEY = "InviteFriends.NotificationMessage";
    /// <summary>
    /// Cached friends. An empty list means "not loaded", so FacebookGetFriendsList fetches only
    /// when it is empty. FriendsListCallback replaces the whole list, and FacebookOnLogin clears it
    /// so a new session fetches again.
    /// </summary>
    private static List<FriendInfo> _friends = new List<FriendInfo>();
    /// <summary>
    /// Cached invitable friends, with the same empty-means-fetch rule as _friends.
    /// InvitableFriendsCallback replaces it.
    /// </summary>
    private static List<FriendInfo> _invitableFriends = new List<FriendInfo>();

    /// <summary>
    /// Set by both login entry points, even when already logged in. FacebookOnLogin reads it and
    /// resets it to None only after it grants the coins, so a failed login leaves it unchanged.
    /// </summary>
    private static FbLoginRewardedType _rewardedType = FbLoginRewardedType.None;

    public class FriendInfo
    {
        public string Id;
        public string Name;
        public string PictureUrl;
        public bool PictureIsSilhouette;
    }

    /// <summary>
    /// One-shot: it is set to null right after it is invoked, so subscribers must assign it before
    /// each FacebookGetFriendsList call. It may receive null when the Graph response has no data.
    /// </summary>
    public static UnityAction<List<FriendInfo>> OnFacebookFriendsReady;
    public static UnityAction<bool> OnFacebookLoginReady;
    /// <summary>
    /// One-shot like OnFacebookFriendsReady, raised from FacebookGetInvitableFriends or
    /// ParseFriends.
    /// </summary>
    public static UnityAction<List<FriendInfo>> OnFacebookInvitableFriendsReady;

    public delegate void FbLoginCallBack(bool succes);

    /// <summary>
    /// CheckFbLoginCallBack raises it and then removes every handler, so each subscription fires at
    /// most once per login attempt. FacebookOnInit raises it without clearing it.
    /// </summary>
    public static event FbLoginCallBack OnFbLogin;

    public static event Action OnFbLogout;

    public delegate void FbReminderCall();

    public static event FbReminderCall OnCallFbReminder;

    public enum FbLoginRewardedType
    {
        None,
        RewardedCoins
    }

    public enum RequestType
    {
        AskGift,
        IncomingGift
    }

    public static bool IsFriendsReceived { get; private set; }

    /// <summary>
    /// True after a login attempt ends without a logged-in session, and false after a successful
    /// one.
    /// </summary>
    public static bool UserIgnoredFBLogin { get; private set; }

    /// <summary>
    /// A single pending action to run after the next login completes. Each TryOpen* call overwrites
    /// it. A failed login or ClearInternalFbCallBack discards it.
    /// </summary>
    private static Action _internalFbLoginCallBack;
    /// <summary>
    /// Holds the caller's callback from CheckPermissions until PermissionsCallBack answers. A
    /// second call before the answer replaces the first.
    /// </summary>
    private static Action<bool> _checkPermissionCallBack;
    public static Action<bool> FbRequestCallBack;

    /// <summary>
    /// Filled only when GetFBRequestInfo finishes its last request id.
    /// </summary>
    private static List<string> _fbInvitersIds;
    /// <summary>
    /// Cached login flag, refreshed by FacebookOnInit and FacebookOnLogin and cleared by
    /// FacebookLogout. IsFacebookLoggedIn and every guard in this class read this flag, not
    /// FB.IsLoggedIn.
    /// </summary>
    private static bool _isLoggedIn;
    private static bool _isInit;
    private static string _userId;

    public static bool IsFacebookLoggedIn()
    {
        return _isLoggedIn;
    }

    /// <summary>
    /// Once the SDK reports it is initialized, further calls do nothing, so FacebookOnInit is not
    /// requested again.
    /// </summary>
    public static void InitFbSdk()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(FacebookOnInit);
        }
    }

    /// <summary>
    /// Restores a session that survived from an earlier run. If the SDK is already logged in, it
    /// shows the invite button, loads friends and tells OnFbLogin subscribers true, without the
    /// server and reward steps of FacebookOnLogin.
    /// </summary>
    private static void FacebookOnInit()
    {
        _isInit    = FB.IsInitialized;
        _isLoggedIn = FB.IsLoggedIn;
        if (_isInit)
        {
            FB.ActivateApp();
            if (_isLoggedIn)
            {
                AppUtils.ShowInviteButton();
                FacebookGetFriendsList();
                if (OnFbLogin != null)
                {
                    OnFbLogin(_isLoggedIn);
                }
            }
        }
        else
        {
            Debug.Log("Problem starting Facebook API");
        }
    }

    public static void FacebookLogout()
    {
        // Logout is skipped entirely before the SDK is initialized, so no handlers or analytics
        // fire in that case.
        if (!FB.IsInitialized) return;
        FB.LogOut();
        // The flag is cleared before OnFbLogout runs, so handlers already see the logged-out
        // state. _friends is not cleared here; FacebookOnLogin clears it on the next login.
        _isLoggedIn = false;
        if (OnFbLogout != null)
            OnFbLogout();
        CommonEventsSender.FacebookDisconnect();
        GameServer.Instance.UpdateAccountData();
    }

    /// <summary>
    /// The same login flow as LoginToFbWithInternetChecking, but it opens no background window. The
    /// result still arrives in FacebookOnLogin.
    /// </summary>
    public static void LoginToFbWithInternetCheckingWithoutWindow(FbLoginRewardedType rewardedType = FbLoginRewardedType.None)
    {
        _rewardedType = rewardedType;
        if (FB.IsLoggedIn)
        {
            return;
        }
       // With a connection it goes straight to the SDK login. Without one it only shows the
       // lost-connection popup with an empty callback.
       NetworkUtilities.CheckInternetConnection(delegate(bool res)
        {
            if (res)
            {
                LoginToFbWithoutWindow();
            }
            else
            {
                UILostConnectionPopup window = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                window.OpenPopupCheckConnectionFB(delegate(PopupCallbackParameters x) { });
            }
        });
    }

    public static void LoginToFbWithInternetChecking(FbLoginRewardedType rewardedType = FbLoginRewardedType.None)
    {
        _rewardedType = rewardedType;
        if (FB.IsLoggedIn)
        {
            return;
        }

        // The background window subscribes its close handler to OnFbLogin. CheckFbLoginCallBack
        // then closes it when the login result comes in and drops the subscription.
        UIFacebookBackGround fbBackground = UIMainController.Instance.GetWindow<UIFacebookBackGround>("BackForFb");
        if (fbBackground != null)
        {
            fbBackground.OpenWindow();
            OnFbLogin += fbBackground.CloseFbNativeLoginWindowCallBack;
        }

        NetworkUtilities.CheckInternetConnection(delegate(bool res)
        {
            if (res)
            {
                LoginToFb();
            }
            else
            {
                // The login never starts on this branch, so OnFbLogin would not fire. The handler
                // is unsubscribed and the window closed here instead, which keeps a stale handler
                // from firing on a later login.
                if (fbBackground != null)
                {
                    OnFbLogin -= fbBackground.CloseFbNativeLoginWindowCallBack;
                    fbBackground.CloseWindow();
                }

                UILostConnectionPopup window = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                window.OpenPopupCheckConnectionFB(delegate(PopupCallbackParameters x) { });
            }
        });
    }

    private static void LoginToFbWithoutWindow()
    {
        List<string> permissions = new List<string> {"public_profile", "email", "user_friends"};
        FB.LogInWithReadPermissions(permissions, FacebookOnLogin);
    }

    /// <summary>
    /// Starts the SDK login and then opens the background window when a UI controller exists.
    /// Through LoginToFbWithInternetChecking the window's OpenWindow is called a second time.
    /// </summary>
    private static void LoginToFb()
    {
        Debug.Log("LoginToFb");
        LoginToFbWithoutWindow();
        if (UIMainController.HasInstance())
        {
            UIFacebookBackGround fbBackground = UIMainController.Instance.GetWindow<UIFacebookBackGround>("BackForFb");
            if (fbBackground != null)
            {
                fbBackground.OpenWindow();
            }
        }
    }

    /// <summary>
    /// Requests the same read permissions as a normal login, but routes the result to
    /// OnGetPermissions. That path skips the server update, reward, analytics and OnFbLogin steps
    /// of FacebookOnLogin.
    /// </summary>
    private static void LoginWithPermissions()
    {
        List<string> permissions = new List<string> {"public_profile", "email", "user_friends"};
        FB.LogInWithReadPermissions(permissions, OnGetPermissions);
    }

    private static void OnGetPermissions(ILoginResult result)
    {
        // Runs whatever the result. FacebookGetFriendsList returns at once when _isLoggedIn is
        // false, and _isLoggedIn is not refreshed on this path.
        FacebookGetFriendsList();
        if (_internalFbLoginCallBack == null) { return; }
        _internalFbLoginCallBack();
        _internalFbLoginCallBack = null;
    }

    /// <summary>
    /// The order matters. It stores the flag first, then on success it updates the server, sends
    /// analytics, marks the sign-in window as not needed and grants any reward. Next it clears the
    /// friend cache so friends are refetched, fires OnFbLogin and finally runs the pending action.
    /// On failure the pending action is dropped so it cannot run after some later, unrelated login.
    /// </summary>
    private static void FacebookOnLogin(ILoginResult result)
    {
        _isLoggedIn = FB.IsLoggedIn;
        Debug.Log("fb on login:" + FB.IsLoggedIn);
        UserIgnoredFBLogin = !_isLoggedIn;
        WebGLUtils.AppFocus();
        if (FB.IsLoggedIn)
        {
            AppUtils.ShowInviteButton();
            Debug.Log("Facebook login ok " + _rewardedType);
            GameServer.Instance.UpdateAccountData();
            GameServer.Instance.StartUpdater();
            CommonEventsSender.FacebookConnect();
            TrackerEventSender.FacebookConnect();
            AdjustEventsSender.FacebookConnect();

            Debug.Log("SetShowWindowsInfo ");
            MonoSingleton<StorageController>.Instance.Progress.SetShowWindowsInfo(new ProgressData.ShowWindowsInfo()
            {
                id = "FacebookSignIn",
                isNeed = false,
                level = 0
            });

            if (_rewardedType == FbLoginRewardedType.RewardedCoins)
            {
                MonoSingleton<GameController>.Instance.TryAddRewardFBCoins(ResourceManager.GetGameSettings().facebook_login_reward_coins);
                CommonEventsSender.CoinsReceived("location", "facebook", ResourceManager.GetGameSettings().facebook_login_reward_coins);
                CommonEventsSender.Reward("coins", "location", "facebook", 0, ResourceManager.GetGameSettings().facebook_login_reward_coins);
                // Resetting the type means a later login in the same run grants no coins unless a
                // caller asks for RewardedCoins again.
                _rewardedType = FbLoginRewardedType.None;
            }
            // Emptying the cache makes FacebookGetFriendsList fetch from the Graph API instead of
            // replaying the previous session's list.
            _friends.Clear();
            FacebookGetFriendsList();
            CheckFbLoginCallBack();

            // The pending action runs after the OnFbLogin handlers. It is cleared afterwards, so
            // it runs once.
            if (_internalFbLoginCallBack == null) return;
            _internalFbLoginCallBack();
            _internalFbLoginCallBack = null;
        }
        else
        {
            _internalFbLoginCallBack = null;
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("Problem logging in to facebook");
            CheckFbLoginCallBack();
        }
    }

    /// <summary>
    /// Invokes every subscriber with the current flag and then removes them all.
    /// </summary>
    private static void CheckFbLoginCallBack()
    {
        if (OnFbLogin == null) return;
        OnFbLogin(_isLoggedIn);
        OnFbLogin = null;
    }

    /// <summary>
    /// Opens the invite popup on the level where completed levels equal the minimum, and later
    /// every levelStep levels after the last showing. A maxDisplayTimes of 0 means no cap. Example:
    /// min 5, step 10, last shown 5. At 14, 14 &gt;= 15 fails; at 15 it opens and last becomes 15.
    /// Each opening is saved together with the incremented attempt count.
    /// </summary>
    public static void CheckForInviteFriendsByLevelCompleted()
    {
        GameSettings settings = ResourceManager.GetGameSettings();
        var storageController = MonoSingleton<StorageController>.Instance;
        int minLevel = settings.inviteFriendsMinLevel;
        int levelCompleted = storageController.Progress.AllCompletedM3Levels;
        int levelStep = settings.levels_between_invite_friends;
        int maxDisplayTimes = settings.max_display_attempts_invite_friends;
        int displayTimes = storageController.Progress.InviteFriendsAttemtsCount;
        int lastLevelInviteFriendsShowed = storageController.Progress.LastLevelWithInviteFriends;

        if (maxDisplayTimes != 0 && maxDisplayTimes <= displayTimes)
        {
            return;
        }

        if (levelCompleted == minLevel || (levelCompleted > minLevel && levelCompleted >= lastLevelInviteFriendsShowed + levelStep))
        {
            storageController.Progress.LastLevelWithInviteFriends = levelCompleted;
            storageController.Progress.InviteFriendsAttemtsCount = storageController.Progress.InviteFriendsAttemtsCount + 1;
            storageController.SaveAll(false);
            UIMainController.Instance.GetWindow("InvitePopup").OpenWindow();
        }
    }

    /// <summary>
    /// A pure check that changes no state. It is false when logged in or on WebGL, and otherwise
    /// uses the same minimum, step and cap rule as the invite popup. Example: min 3, step 5, last
    /// 3. Level 7 gives false and level 8 gives true.
    /// </summary>
    public static bool CheckForFacebookReminder()
    {
        if (_isLoggedIn || Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return false;
        }

        GameSettings settings = ResourceManager.GetGameSettings();
        var storageController = MonoSingleton<StorageController>.Instance;
        int minLevel = settings.facebook_reminder_min_level;
        int levelCompleted = storageController.Progress.AllCompletedM3Levels;
        int levelStep = settings.levels_between_facebook_reminder;
        int maxDisplayTimes = settings.max_display_attempts_facebook_reminder;
        int displayTimes = storageController.Progress.FacebookReminderAttemtsCount;
        int lastLevelWithReminder = storageController.Progress.LastLevelWithFacebookReminder;

        if (levelCompleted < minLevel)
        {
            return false;
        }

        if (maxDisplayTimes != 0 && maxDisplayTimes <= displayTimes)
        {
            return false;
        }

        return levelCompleted == minLevel || (levelCompleted > minLevel && levelCompleted >= lastLevelWithReminder + levelStep);
    }

    public static void TryOpenFacebookReminder()
    {
        if (!CheckForFacebookReminder())
        {
            return;
        }
        var storageController = MonoSingleton<StorageController>.Instance;
        // Records the level and attempt count before opening the window, so the next
        // CheckForFacebookReminder measures the step from this level.
        storageController.Progress.LastLevelWithFacebookReminder = MonoSingleton<StorageController>.Instance.Progress.AllCompletedM3Levels;
        storageController.Progress.FacebookReminderAttemtsCount = storageController.Progress.FacebookReminderAttemtsCount + 1;
        storageController.SaveAll(false);
        UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow(true);
    }

    /// <summary>
    /// Opens the invite popup when messages were ever used, or when this call reports at least one
    /// accepted or sent message. In the second case the flag is set so later calls open it without
    /// messages.
    /// </summary>
    public static void CheckForInviteFriendsAfterMessenges(int acceptedMessenges, int sendedMessenges)
    {
        bool usedMessegesEver = MonoSingleton<StorageController>.Instance.Progress.UsedMessegesEver;

        if (usedMessegesEver)
        {
            UIMainController.Instance.GetWindow("InvitePopup").OpenWindow();
        }
        else
        {
            if (acceptedMessenges + sendedMessenges > 0)
            {
                MonoSingleton<StorageController>.Instance.Progress.UsedMessegesEver = true;
                UIMainController.Instance.GetWindow("InvitePopup").OpenWindow();
            }
        }
    }

    /// <summary>
    /// When logged in it opens the popup directly. Otherwise it starts sign-in: the sign-in window
    /// for players who never logged in, or a direct login for returning players. It then queues the
    /// popup as the pending action that runs after login.
    /// </summary>
    public static void TryOpenInviteFriends()
    {
        if (_isLoggedIn)
        {
            OpenFbInviteFriends();
        }
        else
        {
            if (!MonoSingleton<StorageController>.Instance.Progress.EverLoginToFacebook)
            {
                UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
            }
            else
            {
                LoginToFbWithInternetChecking();
            }
            _internalFbLoginCallBack = OpenFbInviteFriends;
        }
    }

    /// <summary>
    /// The same pattern as TryOpenInviteFriends, with the lives-request popup as the queued action.
    /// The sign-in window is opened with true.
    /// </summary>
    public static void TryOpenAskLives()
    {
        if (_isLoggedIn)
        {
            OpenAskLives();
        }
        else
        {
            if (!MonoSingleton<StorageController>.Instance.Progress.EverLoginToFacebook)
            {
                UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow(true);
            }
            else
            {
                LoginToFbWithInternetChecking();
            }
            _internalFbLoginCallBack = OpenAskLives;
        }
    }

    static void OpenAskLives()
    {
        UIAskLivesPopup window = UIMainController.Instance.GetWindow<UIAskLivesPopup>("AskLivesPopup");
        window.OpenPopup(delegate(PopupCallbackParameters x) { });
    }

    /// <summary>
    /// The same pattern again. The sign-in window is opened without an argument and the send-lives
    /// popup is the queued action.
    /// </summary>
    public static void TryOpenSendLives()
    {
        if (_isLoggedIn)
        {
            OpenSendLives();
        }
        else
        {
            if (!MonoSingleton<StorageController>.Instance.Progress.EverLoginToFacebook)
                UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
            else
                LoginToFbWithInternetChecking();
            _internalFbLoginCallBack = OpenSendLives;
        }
    }

    private static void OpenSendLives()
    {
        UISendLivesPopup window = UIMainController.Instance.GetWindow<UISendLivesPopup>("SendLivesPopup");
        window.OpenPopup(delegate(PopupCallbackParameters x) { });
    }

    public static void CreateNotification()
    {
    }

    public static void OpenFbInviteFriends()
    {
        UIInviteFriendsPopUp window = UIMainController.Instance.GetWindow<UIInviteFriendsPopUp>("InviteFriendsPopup");
        window.OpenPopup(delegate(PopupCallbackParameters x) { });
    }

    public static void InviteFriends(List<string> to)
    {
        string message = Language.Get("FacebookInviteFriends", "Facebook");
        string title = string.Empty;
        string data = string.Empty;
        // The argument 100 is the SDK's maxRecipients, which caps how many friends can be picked.
        // The result is only logged.
        FB.AppRequest(message, to, null, null, 100, data, title, (IAppRequestResult result) =>
        {
            Debug.Log(result.RawResult);
        }
            );
        // The invite window is marked as not needed as soon as a non-empty recipient list is
        // passed. This happens before and regardless of the request result.
        if (to != null && to.Count > 0)
        {
            MonoSingleton<StorageController>.Instance.Progress.SetShowWindowsInfo(new ProgressData.ShowWindowsInfo()
            {
                id = "InviteFriendsPopup",
                isNeed = false,
                level = 0
            });
        }
    }

    /// <summary>
    /// Returns -1 when logged out. Otherwise it starts a new Graph fetch, but because the response
    /// arrives later in FriendsListCallback, the returned count comes from the cache as it was
    /// before this call.
    /// </summary>
    public static int GetFacebookFriendsCount()
    {
        if (!_isLoggedIn)
        {
            return -1;
        }

        GetFbFriends();
        return _friends.Count;
    }

    public static void FacebookGetFriendsList()
    {
        if (!_isLoggedIn)
            return;
        // An empty cache triggers a fetch, and an empty Graph result leaves it empty, so each call
        // fetches again. A filled cache is replayed through InvokeFacebookFriendsReady.
        if (_friends.Count == 0)
            GetFbFriends();
        else
            InvokeFacebookFriendsReady(_friends);
    }

    public static void FacebookGetInvitableFriends()
    {
        if (!_isLoggedIn)
            return;
        if (_invitableFriends.Count == 0)
            GetInvitableFriends();
        else
        {
            // Replays the cached list only to a waiting handler. With no handler nothing happens.
            if (OnFacebookInvitableFriendsReady != null)
            {
                OnFacebookInvitableFriendsReady(_invitableFriends);
                OnFacebookInvitableFriendsReady = null;
            }
        }
    }

    private static void GetFbFriends()
    {
        // Requests the user's friends with a 128x128 picture for each. The response goes to
        // FriendsListCallback.
        string url = "/me/friends?fields=id,name,picture.width(128).height(128)";
        const HttpMethod method = HttpMethod.GET;
        FB.API(url, method, FriendsListCallback);
    }

    private static void GetInvitableFriends()
    {
        // Requests up to 100 invitable friends with the same picture size. The response goes to
        // InvitableFriendsCallback.
        string url = "/me/invitable_friends?limit=100&fields=id,name,picture.width(128).height(128)";
        const HttpMethod method = HttpMethod.GET;
        FB.API(url, method, InvitableFriendsCallback);
    }

    public static void CheckPermissions(Action<bool> callBack)
    {
        _checkPermissionCallBack = callBack;
        string apiQuery = "/me/permissions";
        FB.API(apiQuery, HttpMethod.GET, PermissionsCallBack);
    }

    /// <summary>
    /// Scans the permissions array for the user_friends entry and stops at the first match. The
    /// result is true only when its status is granted. The caller's callback gets the answer first,
    /// and then a refused or missing permission triggers a new permission login through
    /// LoginWithPermissions.
    /// </summary>
    private static void PermissionsCallBack(IGraphResult data)
    {
        bool isFriendsAvailible = false;

        JSONNode response = JSONNode.Parse(data.RawResult);

        for (int i = 0; i < response[@"data"].Count; i++)
        {
            JSONClass current = response[@"data"][i].AsObject;
            if (string.Compare((string) current[@"permission"], @"user_friends") == 0)
            {
                string status = current[@"status"];
                if (string.Compare(status, @"granted") == 0)
                {
                    isFriendsAvailible = true;
                }
                break;
            }
        }

        _checkPermissionCallBack(isFriendsAvailible);
        if (!isFriendsAvailible)
        {
            LoginWithPermissions();
        }
    }

    public static string GetUserId()
    {
        // Reads the id from the SDK's current access token, which depends on a logged-in session.
        var id = AccessToken.CurrentAccessToken.UserId;
		Debug.Log("fb id:" + id);
        return id;
    }

    public static void FBCheckInvitee()
    {
    }

    public static string GetFBInviterId()
    {
        // Returns the first recorded inviter, or null when none were recorded or GetFBRequestInfo
        // has not finished.
        if (_fbInvitersIds == null || _fbInvitersIds.Count <= 0) return null;
        return _fbInvitersIds[0];
    }

    /// <summary>
    /// Walks the request ids one at a time: the next Graph call starts only from the previous
    /// call's callback, by recursion with index + 1. A request whose data string contains "inv"
    /// adds its sender to friendsIds once. Example: ids [a, b] means fetch a, then fetch b, then
    /// store the list. requestsIds must be non-empty, since element index is read before any check.
    /// </summary>
    public static void GetFBRequestInfo(string[] requestsIds, List<string> friendsIds, int index = 0)
    {
        FB.API(requestsIds[index], HttpMethod.GET, delegate(IGraphResult res)
        {
            Debug.Log(res.RawResult);
            if (!string.IsNullOrEmpty(res.RawResult))
            {
                var dict = JSON.Parse(res.RawResult) as JSONClass;
                string data = dict["data"];
                if (data != null && data.Contains("inv"))
                {
                    string fromId = dict["from"]["id"];
                    if (!friendsIds.Contains(fromId))
                    {
                        Debug.Log("Add inviter " + fromId);
                        friendsIds.Add(fromId);
                    }
                }
            }
            index++;
            if (index < requestsIds.Length)
            {
                GetFBRequestInfo(requestsIds, friendsIds, index);
            }
            else
            {
                _fbInvitersIds = friendsIds;
            }
        }
           );
    }

    private static void CheckForFriendsRequests()
    {
        // Runs on every friends-ready notification, including replays of the cache.
        GameServer.Instance.EnableAutoChecker(20);
    }

    private static void FriendsListCallback(IGraphResult data)
    {
        // A fresh list is assigned before parsing. If the response has no data, _friends stays
        // empty and the next FacebookGetFriendsList fetches again.
        _friends = new List<FriendInfo>();

        var dict = new Dictionary<string, object>(data.ResultDictionary);
        ParseFriends(dict, ref _friends);
    }

    private static void InvitableFriendsCallback(IGraphResult data)
    {
        _invitableFriends = new List<FriendInfo>();

        var dict = new Dictionary<string, object>(data.ResultDictionary);
        ParseFriends(dict, ref _invitableFriends, true);
    }

    /// <summary>
    /// Builds a new list from each data entry's id, name, picture.data.url and is_silhouette, then
    /// assigns it through ref to the static field that was passed in. Because of that,
    /// _invitableFriends already holds the new list when its handler receives it. With no data key,
    /// the invitable handler gets the existing list and the friends handler gets null.
    /// </summary>
    private static void ParseFriends(Dictionary<string, object> dict, ref List<FriendInfo> targetList, bool isInvitable = false)
    {
        if (dict.ContainsKey("data"))
        {
            var pictureContainerList = dict["data"] as List<object>;
            var friends = new List<FriendInfo>();

            foreach (var o in pictureContainerList)
            {
                var entry = o as Dictionary<string, object>;
                var friendInfo = new FriendInfo();
                friendInfo.Id = entry["id"].ToString();
                friendInfo.Name = entry["name"].ToString();
                // Expects every entry to carry a picture object with a data dictionary inside.
                // That shape comes from the picture field in the Graph query.
                var pic = (Dictionary<string, object>) (entry["picture"] as Dictionary<string, object>)["data"];
                friendInfo.PictureUrl = pic["url"].ToString();
                friendInfo.PictureIsSilhouette = (bool) pic["is_silhouette"];
                friends.Add(friendInfo);
            }

            targetList = friends;

            if (isInvitable)
            {
                if (OnFacebookInvitableFriendsReady != null)
                {
                    OnFacebookInvitableFriendsReady(_invitableFriends);
                    OnFacebookInvitableFriendsReady = null;
                }
            }
            else
            {
                InvokeFacebookFriendsReady(friends);
            }
        }
        else
        {
            if (isInvitable)
            {
                if (OnFacebookInvitableFriendsReady != null)
                {
                    OnFacebookInvitableFriendsReady(_invitableFriends);
                    OnFacebookInvitableFriendsReady = null;
                }   
            }
            else
            {
                InvokeFacebookFriendsReady(null);    
            }
        }
    }

    /// <summary>
    /// Searches only the cache. It returns null when friends were never loaded or the id is absent.
    /// </summary>
    public static FriendInfo GetUserDataById(string id)
    {
        if (_friends.Count > 0)
            return _friends.FirstOrDefault(o => o.Id == id);
        return null;
    }

    /// <summary>
    /// Does nothing when logged out. The result reaches FbRequestCallBack through
    /// FacebookGameRequestResult, and no recipient limit is passed.
    /// </summary>
    public static void FacebookAskLives(List<string> targets)
    {
        if (!_isLoggedIn) return;
        string message = Language.Get("FacebookIncomingRequest", "Facebook");
        string title = string.Empty;
        string data = string.Empty;
        FB.AppRequest(message, targets, null, null, null, data, title, FacebookGameRequestResult);
    }

    /// <summary>
    /// Identical to FacebookAskLives except for the localized gift message.
    /// </summary>
    public static void FacebookSendLives(List<string> targets)
    {
        if (!_isLoggedIn) return;
        string message = Language.Get("FacebookIncomingGift", "Facebook");
        string title = string.Empty;
        string data = string.Empty;
        FB.AppRequest(message, targets, null, null, null, data, title, FacebookGameRequestResult);
    }

    /// <summary>
    /// Every path that reports friends goes through here, so the server checker is enabled each
    /// time a list, a cached list or null is delivered.
    /// </summary>
    private static void InvokeFacebookFriendsReady(List<FriendInfo> friends)
    {
        CheckForFriendsRequests();
        if (OnFacebookFriendsReady != null)
        {
            OnFacebookFriendsReady(friends);
            OnFacebookFriendsReady = null;
        }
    }

    private static void FacebookGameRequestResult(IAppRequestResult res)
    {
        // Reports true unless the user cancelled the dialog. Unlike the other callbacks,
        // FbRequestCallBack is not cleared after it runs.
        if (FbRequestCallBack != null) FbRequestCallBack(!res.Cancelled);
    }

    public static void ClearInternalFbCallBack()
    {
        _internalFbLoginCallBack = null;
    }

    public static void CallFbReminderCb()
    {
        // Raises the reminder event when it has subscribers. Nothing here removes them.
        if (OnCallFbReminder != null) OnCallFbReminder();
    }
}
