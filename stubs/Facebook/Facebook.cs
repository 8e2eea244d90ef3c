// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a sign-in stand-in that answers "not logged in".
// FB.Init calls back at once and FB.IsInitialized turns true; FB.IsLoggedIn stays false and
// AccessToken.CurrentAccessToken stays null. Every call that talks to Facebook (log-in, Graph API, app requests,
// sharing, canvas payments) calls back on the next frame (Runner.NextFrame) with a failed result: Error set,
// Cancelled true, RawResult a Graph-style error body, ResultDictionary holding that error. App events and
// purchases logged are kept (FB.LoggedEvents) and written to the log. Runner.Reset forgets everything.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
        long ErrorCode { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }

    // The one result class behind every interface: a failed call.
    internal class FailedResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IPayResult
    {
        private const string Message = "Facebook is not available (stand-in: not logged in)";

        public FailedResult()
        {
            RawResult = "{\"error\":{\"message\":\"" + Message + "\",\"type\":\"OAuthException\",\"code\":190}}";
            var error = new Dictionary<string, object>
            {
                { "message", Message },
                { "type", "OAuthException" },
                { "code", 190L }
            };
            ResultDictionary = new Dictionary<string, object> { { "error", error } };
        }

        public string Error
        {
            get { return Message; }
        }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled
        {
            get { return true; }
        }

        public long ErrorCode
        {
            get { return 190; }
        }

        public AccessToken AccessToken
        {
            get { return null; }
        }
    }

    public static class FB
    {
        private static readonly List<string> Events = new List<string>();
        private static bool _hooked;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        /// <summary>What the game logged (app events, purchases, activations), oldest first.</summary>
        public static IList<string> LoggedEvents
        {
            get { return Events; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Hook();
            IsInitialized = true;
            Debug.Log("FB.Init (stand-in): initialized, not logged in");
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
            Keep("ActivateApp");
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Fail("LogInWithReadPermissions", callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Fail("LogInWithPublishPermissions", callback);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Fail("API " + method + " " + query, callback);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            Fail("API " + method + " " + query, callback);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Fail("AppRequest " + message, callback);
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Fail("ShareLink " + contentURL, callback);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Keep("LogAppEvent " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Describe(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Keep("LogPurchase " + logPurchase + " " + currency + Describe(parameters));
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                Fail("Canvas.Pay " + product, callback);
            }
        }

        private static void Fail<T>(string what, FacebookDelegate<T> callback) where T : IResult
        {
            Hook();
            Debug.Log("FB." + what + " (stand-in): not logged in, fails");
            if (callback == null)
                return;
            Runner.NextFrame(delegate
            {
                callback((T)(IResult)new FailedResult());
            });
        }

        private static void Keep(string what)
        {
            Hook();
            Events.Add(what);
            Debug.Log("FB." + what);
        }

        private static string Describe(Dictionary<string, object> parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return "";
            var parts = new List<string>();
            foreach (KeyValuePair<string, object> kv in parameters)
                parts.Add(kv.Key + "=" + kv.Value);
            return " {" + string.Join(", ", parts.ToArray()) + "}";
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
            Events.Clear();
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
        }
    }
}
