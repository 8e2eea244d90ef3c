// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a sign-in stand-in for local accounts of this machine.
// The accounts live in <Device.machineDataPath>/facebook.json, shared by every device of the machine (LocalAccounts):
// each has an id, a name, a token, whether it signed in to this app, and its granted permissions; app requests are kept
// there too. FB.Init registers the device's owner (an account not yet signed in to the app) and restores the sign-in the
// device kept (facebook-session.txt in its data folder), so IsLoggedIn holds after a restart. LogInWith*Permissions opens
// the sign-in dialog, a FacebookLoginDialog object the player taps: SignIn (as the device's owner, or as the local
// account of that id or name, made if new) or Cancel, the one refusal; the answer comes on the next frame. Graph calls
// (FB.API) answer from the accounts: me, me/friends (the others signed in to the app, with a picture: a blank PNG),
// me/invitable_friends (the others not signed in), me/permissions, POST me/photos (an id), and a request by its id.
// AppRequest keeps the request and answers its id and recipients; ShareLink answers a post id. Canvas payments are
// declined (billing). App events and purchases logged are kept (FB.LoggedEvents) and written to the log. Every answer
// comes on the next frame (Runner.NextFrame); Runner.Reset forgets the process's state (not the files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Facebook.Unity.StandIn;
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
        internal AccessToken(string userId, string tokenString)
        {
            UserId = userId;
            TokenString = tokenString;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }

    // The one result class behind every interface: an answer (a JSON object), a cancel, or an error.
    internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IPayResult
    {
        internal Result(JsonObject answer, string error = null, bool cancelled = false, AccessToken token = null)
        {
            if (error != null)
            {
                answer = new JsonObject { ["error"] = new JsonObject { ["message"] = error, ["type"] = "OAuthException", ["code"] = 190 } };
            }
            RawResult = answer.ToJsonString();
            ResultDictionary = (IDictionary<string, object>)LocalAccounts.Plain(answer);
            Error = error;
            Cancelled = cancelled || error != null;
            AccessToken = token;
        }

        public string Error { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; private set; }

        public long ErrorCode
        {
            get { return Error == null ? 0 : 190; }
        }

        public AccessToken AccessToken { get; private set; }
    }

    public static class FB
    {
        private static readonly List<string> Events = new List<string>();
        private static bool _hooked;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            // Only the token's presence counts here. The SDK also requires the current token not
            // to have expired, and tokens in this stub carry no expiry time.
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>What the game logged (app events, purchases, activations), oldest first.</summary>
        public static IList<string> LoggedEvents
        {
            get { return Events; }
        }

        /// <summary>
        /// authResponse and onHideUnity are ignored. On web builds the SDK calls onHideUnity when
        /// one of its dialogs covers the game, which never happens here.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Hook();
            IsInitialized = true;
            string device = SystemInfo.deviceUniqueIdentifier;
            string[] session = File.Exists(SessionFile) ? File.ReadAllLines(SessionFile) : new string[0];
            JsonObject signedIn = LocalAccounts.Use(root =>
            {
                LocalAccounts.Owner(root, device);
                JsonObject user = session.Length == 2 ? LocalAccounts.Find(root, session[0], false) : null;
                return user != null && LocalAccounts.Str(user, "token") == session[1] && (bool)user["app"] ? user : null;
            });
            AccessToken.CurrentAccessToken = signedIn == null ? null : new AccessToken(LocalAccounts.Str(signedIn, "id"), session[1]);
            Debug.Log("FB.Init (stand-in): " + (IsLoggedIn ? "signed in as " + AccessToken.CurrentAccessToken.UserId : "not signed in"));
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
            File.Delete(SessionFile);
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Hook();
            // Read and publish sign-in open the same dialog and grant whatever is asked for,
            // whereas the SDK keeps read and publish permissions apart.
            FacebookLoginDialog.Open(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Hook();
            FacebookLoginDialog.Open(permissions, callback);
        }

        /// <summary>
        /// Both API overloads ignore formData, whereas the SDK sends it with the request, for
        /// example as the body of a POST.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Graph(query, method, callback);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            Graph(query, method, callback);
        }

        /// <summary>
        /// filters, excludeIds, maxRecipients and title are ignored and no dialog opens, so the
        /// request goes straight to the given ids. The SDK lets the player pick recipients in its
        /// dialog. With to null the stored request has no recipients.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            string[] recipients = to == null ? new string[0] : to.ToArray();
            Answer("AppRequest to " + string.Join(",", recipients), callback, me =>
            {
                string id = LocalAccounts.Use(root => LocalAccounts.AddRequest(root, me, recipients, message, data));
                JsonArray list = new JsonArray();
                foreach (string r in recipients)
                    list.Add(r);
                return new JsonObject { ["request"] = id, ["to"] = list };
            });
        }

        /// <summary>
        /// No share dialog opens, and the title, description and photo are ignored. The SDK shows
        /// its share dialog first.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Answer("ShareLink " + contentURL, callback, me =>
            {
                string id = me + "_" + LocalAccounts.Use(LocalAccounts.NewId);
                return new JsonObject { ["id"] = id, ["postId"] = id };
            });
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
                Hook();
                Debug.Log("FB.Canvas.Pay " + product + " (stand-in): payments are declined");
                if (callback != null)
                    Runner.NextFrame(delegate { callback(new Result(null, "Payment declined (stand-in)")); });
            }
        }

        internal static string SessionFile
        {
            get { return Path.Combine(Application.persistentDataPath, "facebook-session.txt"); }
        }

        // A Graph API path: the answer the accounts give, or an error.
        private static void Graph(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // Everything after '?' is dropped, so parameters such as fields or limit change
            // nothing. Each path always answers with the same fields, unlike the Graph API, which
            // returns the fields asked for.
            string path = query.Split('?')[0].Trim('/');
            Answer("API " + method + " " + path, callback, me => LocalAccounts.Use(root => LocalAccounts.Graph(root, me, path, method)));
        }

        // Answers on the next frame with what work gives for the signed-in user (null: an unsupported request).
        private static void Answer<T>(string what, FacebookDelegate<T> callback, Func<string, JsonObject> work) where T : IResult
        {
            Hook();
            Result result;
            if (!IsLoggedIn)
            {
                result = new Result(null, "Not signed in (stand-in)");
            }
            else
            {
                JsonObject answer = work(AccessToken.CurrentAccessToken.UserId);
                result = answer == null ? new Result(null, "Unsupported request " + what) : new Result(answer);
            }
            Debug.Log("FB." + what + " (stand-in): " + result.RawResult);
            if (callback != null)
                Runner.NextFrame(delegate { callback((T)(IResult)result); });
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

        internal static void Hook()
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
            FacebookLoginDialog.Forget();
        }
    }

    /// <summary>The sign-in dialog the SDK shows: the player taps SignIn (optionally as another local account) or Cancel.</summary>
    public class FacebookLoginDialog : MonoBehaviour
    {
        private static readonly List<string> Permissions = new List<string>();
        private static readonly List<FacebookDelegate<ILoginResult>> Callbacks = new List<FacebookDelegate<ILoginResult>>();

        internal static void Open(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (permissions != null)
                Permissions.AddRange(permissions);
            Callbacks.Add(callback);
            if (FindObjectOfType<FacebookLoginDialog>() == null)
            {
                GameObject go = new GameObject("FacebookLoginDialog");
                DontDestroyOnLoad(go);
                go.AddComponent<FacebookLoginDialog>();
            }
            Debug.Log("FB sign-in dialog (stand-in) asks for " + string.Join(", ", Permissions) + ": FacebookLoginDialog.SignIn [account] or FacebookLoginDialog.Cancel");
        }

        internal static void Forget()
        {
            Permissions.Clear();
            Callbacks.Clear();
        }

        /// <summary>Signs in as the device's owner, or as the local account with that id or name (made if new).</summary>
        public void SignIn(string account = null)
        {
            string device = SystemInfo.deviceUniqueIdentifier;
            JsonObject user = LocalAccounts.Use(root =>
            {
                JsonObject u = account == null ? LocalAccounts.Owner(root, device) : LocalAccounts.Find(root, account, true);
                u["app"] = true;
                JsonArray granted = (JsonArray)u["permissions"];
                foreach (string p in Permissions.Concat(new[] { "public_profile" }).Distinct())
                {
                    if (!granted.Any(g => (string)g == p))
                        granted.Add(p);
                }
                return u;
            });
            AccessToken token = new AccessToken(LocalAccounts.Str(user, "id"), LocalAccounts.Str(user, "token"));
            AccessToken.CurrentAccessToken = token;
            File.WriteAllLines(FB.SessionFile, new[] { token.UserId, token.TokenString });
            Debug.Log("FB sign-in (stand-in): signed in as " + LocalAccounts.Str(user, "name") + " (" + token.UserId + ")");
            Close(new Result(new JsonObject { ["user_id"] = token.UserId, ["access_token"] = token.TokenString }, null, false, token));
        }

        public void Cancel()
        {
            Debug.Log("FB sign-in (stand-in): cancelled");
            Close(new Result(new JsonObject { ["cancelled"] = true }, null, true));
        }

        private void Close(Result result)
        {
            FacebookDelegate<ILoginResult>[] callbacks = Callbacks.ToArray();
            Forget();
            Destroy(gameObject);
            Runner.NextFrame(delegate
            {
                foreach (FacebookDelegate<ILoginResult> callback in callbacks)
                {
                    if (callback != null)
                        callback(result);
                }
            });
        }
    }
}

namespace Facebook.Unity.StandIn
{
    /// <summary>The Facebook accounts of this machine and their app requests, in one file every device shares.</summary>
    public static class LocalAccounts
    {
        /// <summary>The account id a token belongs to, or null (as the Graph answers a server checking a token).</summary>
        public static string UserIdOf(string token)
        {
            JsonObject user = Use(root => Users(root).FirstOrDefault(u => Str(u, "token") == token));
            return user == null ? null : Str(user, "id");
        }

        // Runs work on the file's content under an exclusive lock (other devices may use it) and writes it back.
        internal static T Use<T>(Func<JsonObject, T> work)
        {
            string path = Path.Combine(Device.machineDataPath, "facebook.json");
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using (FileStream file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                    {
                        JsonObject root = file.Length == 0 ? new JsonObject() : (JsonObject)JsonNode.Parse(file);
                        T result = work(root);
                        file.SetLength(0);
                        using (Utf8JsonWriter writer = new Utf8JsonWriter(file, new JsonWriterOptions { Indented = true }))
                            root.WriteTo(writer);
                        return result;
                    }
                }
                catch (IOException) when (attempt < 100)
                {
                    Thread.Sleep(20);
                }
            }
        }

        internal static string NewId(JsonObject root)
        {
            long id = root["nextId"] == null ? 100001 : (long)root["nextId"];
            root["nextId"] = id + 1;
            return id.ToString();
        }

        // The owner of a device: the account made for it when it first ran the SDK.
        internal static JsonObject Owner(JsonObject root, string device)
        {
            JsonObject user = Users(root).FirstOrDefault(u => Str(u, "device") == device);
            if (user == null)
            {
                user = Add(root, null);
                user["device"] = device;
            }
            return user;
        }

        internal static JsonObject Find(JsonObject root, string idOrName, bool make)
        {
            JsonObject user = Users(root).FirstOrDefault(u => Str(u, "id") == idOrName || Str(u, "name") == idOrName);
            return user == null && make ? Add(root, idOrName) : user;
        }

        internal static string AddRequest(JsonObject root, string from, string[] to, string message, string data)
        {
            string id = NewId(root);
            JsonArray recipients = new JsonArray();
            foreach (string r in to)
                recipients.Add(r);
            List(root, "requests").Add(new JsonObject { ["id"] = id, ["from"] = from, ["to"] = recipients, ["message"] = message, ["data"] = data ?? "" });
            return id;
        }

        internal static JsonObject Graph(JsonObject root, string me, string path, HttpMethod method)
        {
            JsonObject user = Find(root, me, false);
            switch (method + " " + path)
            {
                case "GET me":
                    return Profile(user, false);
                case "GET me/friends":
                    return Friends(root, me, true);
                case "GET me/invitable_friends":
                    return Friends(root, me, false);
                case "GET me/permissions":
                    JsonArray permissions = new JsonArray();
                    foreach (JsonNode p in (JsonArray)user["permissions"])
                        permissions.Add(new JsonObject { ["permission"] = (string)p, ["status"] = "granted" });
                    return new JsonObject { ["data"] = permissions };
                case "POST me/photos":
                    string id = NewId(root);
                    return new JsonObject { ["id"] = id, ["post_id"] = me + "_" + id };
            }
            JsonObject request = List(root, "requests").OfType<JsonObject>().FirstOrDefault(r => Str(r, "id") == path);
            // Only GET reads a stored request. A DELETE, which the Graph API accepts for a
            // request, gets null here and so the unsupported-request error.
            if (method != HttpMethod.GET || request == null)
                return null;
            JsonObject answer = (JsonObject)request.DeepClone();
            answer["from"] = Profile(Find(root, Str(request, "from"), false), false);
            return answer;
        }

        // A JSON value as the SDK's parser gives it: dictionaries, lists, strings, longs, doubles and bools.
        internal static object Plain(JsonNode node)
        {
            if (node is JsonObject o)
                return o.ToDictionary(kv => kv.Key, kv => Plain(kv.Value));
            if (node is JsonArray a)
                return a.Select(Plain).ToList();
            if (node == null)
                return null;
            switch (node.GetValueKind())
            {
                case JsonValueKind.String:
                    return (string)node;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return (bool)node;
                default:
                    long l;
                    return long.TryParse(node.ToJsonString(), out l) ? (object)l : (double)node;
            }
        }

        internal static string Str(JsonObject o, string name)
        {
            JsonNode n = o[name];
            return n == null ? null : (string)n;
        }

        private static JsonObject Add(JsonObject root, string name)
        {
            string id = NewId(root);
            JsonObject user = new JsonObject
            {
                ["id"] = id,
                ["name"] = name ?? "User " + id,
                ["token"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(),
                ["app"] = false,
                ["permissions"] = new JsonArray()
            };
            List(root, "users").Add(user);
            Texture2D blank = new Texture2D(1, 1);
            File.WriteAllBytes(Picture(id), blank.EncodeToPNG());
            return user;
        }

        private static JsonObject Friends(JsonObject root, string me, bool app)
        {
            JsonArray data = new JsonArray();
            // Every other local account signed in to the app counts as a friend (or, for invitable
            // friends, every one not signed in), not the user's actual friends as on the Graph
            // API.
            foreach (JsonObject u in Users(root).Where(u => Str(u, "id") != me && (bool)u["app"] == app))
                data.Add(Profile(u, true));
            return new JsonObject { ["data"] = data, ["summary"] = new JsonObject { ["total_count"] = data.Count } };
        }

        private static JsonObject Profile(JsonObject user, bool picture)
        {
            JsonObject profile = new JsonObject { ["id"] = Str(user, "id"), ["name"] = Str(user, "name") };
            // The picture URL is a file URI to a local blank PNG rather than a web address, so it
            // can only be loaded on this machine.
            if (picture)
                profile["picture"] = new JsonObject { ["data"] = new JsonObject { ["url"] = new Uri(Picture(Str(user, "id"))).AbsoluteUri, ["is_silhouette"] = true } };
            return profile;
        }

        private static string Picture(string id)
        {
            return Path.Combine(Device.machineDataPath, "facebook-" + id + ".png");
        }

        private static IEnumerable<JsonObject> Users(JsonObject root)
        {
            return List(root, "users").OfType<JsonObject>();
        }

        private static JsonArray List(JsonObject root, string name)
        {
            if (!(root[name] is JsonArray))
                root[name] = new JsonArray();
            return (JsonArray)root[name];
        }
    }
}
