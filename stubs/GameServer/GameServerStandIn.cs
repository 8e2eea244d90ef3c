// Stand-in for the game's own server: the backend the code calls at <base>v2/<op> (GameServerAPI, GameServer,
// Assets.Scripts.Server.Server, MessagesManager) and the bundle files at <base>v2-bundles/... (AssetBundlesLoader), with
// <base> = GeneralSettings.serverBaseUrls[environment]. HTTP on 127.0.0.1 only (System.Net.HttpListener).
//
// Start: GameServerStandIn.Start(port, bundlesFolder, serverKey, stateFolder = null); port 0 = a free port (tests),
// DefaultPort (47615) is the one the project's GeneralSettings data names; Stop() (or Dispose) closes it. serverKey is
// the text of the key the client signs with (ConstantsNetwork's; the caller passes it, e.g.
// Encoding.UTF8.GetString(ConstantsNetwork.GetServerKeyBytes())). Port, BaseUrl, and settable LatestVersion /
// LeastVersion / ForceLogs / DebugFlag / QaFlag / AbGroups / OffersJson / StorePublicKey / LogRequests (a run sets
// latestVersion, leastVersion, abGroups, forceLogs and qa in <stateFolder>/settings.json, read before each versions, login,
// load and check: {"latestVersion": 101, "leastVersion": 0, "abGroups": ["B"], "forceLogs": true, "qa": true}; qa marks
// testers, so the game shows its test panels); read access for
// tests: AccountIds, GetAccount, GetAccountByToken, GetSaveJson, GetSaveDate, Tracked, Logs, Notifications, Deposits,
// Requests, GetBundleVersions.
// State (accounts, sessions, saves, gifts, used purchase orders) is kept in memory and, when stateFolder is given, in
// <stateFolder>/game-server-state.json (read at start, written after each change). Tracked events, logs and notifications
// are kept in memory for tests. Each request is logged to the console in one line ("[GameServer] POST v2/state.save -> ok").
//
// Answers: HTTP 200 with the JSON JsonUtility reads into BaseServerResponce and its subclasses:
//   {"status":"ok","code":0,"data":...}, or a game error {"status":"error","code":N,"gameErrorMessage":"..."}:
//   400 unreadable body, 401 no / unknown credentials, 403 wrong or missing X-Signature, 404 unknown op,
//   100 save date mismatch (state.save whose "previous" is not the stored save's date).
//   An unknown path, or a bundle file that isn't there, is HTTP 404 (the client sees a WWW error).
// Signatures: X-Signature = lowercase hex HMAC-SHA256 of the body bytes keyed with the UTF-8 bytes of serverKey. Checked
//   whenever present; required on link.login, link.service, track, track.deposit, track.offline and log.add (the calls
//   GameServerAPI always signs; Server's own calls - versions, bundles, offers, log, gifts - are sent unsigned).
// Credentials (Authorization: "<scheme> <value>"): Session = a session this server gave at link.login; Bearer = an account
//   token; Facebook = a Facebook token linked to an account (link.service or login's "facebook"); Device = a device id an
//   account logged in from. Anything else is refused with 401. link.login, versions, bundles, offers and log need none;
//   link.service needs Bearer; the rest take any valid credential.
// Ops:
//   link.login   {token?, device, facebook?, gplay?, gamecenter?, ...} -> data {id, token, session, reason, ab}; ab = AbGroups,
//                by default the ABGroup names of the ABTestScheme.xml files the served bundles hold. A known token
//                gives its account back (same token, new session); no token gives a new account (or the account a given
//                service id is linked to); a token this server doesn't know (its state was lost) is taken up as a new,
//                empty account under that token. A service id linked to another account than the token's answers that
//                other account with reason = the service name (the client then resolves the account conflict).
//   link.service {service, token} (Bearer) -> links the service id to the account.
//   versions     (GET) -> data {android, androidLeast, ios, iosLeast} as strings: LatestVersion / LeastVersion (0 = none).
//   bundles/<platform>/<major> (GET; the client writes "bundles//android/N") -> data {<bundle>: {"v": version, "fs": size}}.
//   v2-bundles/<platform>/gv<major>/v<version>/<bundle>.bundle (GET) -> the bundle's zip (404 if the version is not current).
//   state.load   -> data {state?, date, ts, debug, qa}: state is absent when nothing is saved (date "0" then).
//   state.save   {state, lang, previous} -> data {date, ts}; the date is the save time in ms, strictly increasing per account.
//                With a stored save, "previous" must equal its date, else error 100.
//   state.check  -> data {requests, gifts, isForcedToGetLogs, payments: []}: requests / gifts waiting for the account.
//   offers       -> data = the JSON array in <bundlesFolder>/offers.json (or OffersJson if set), else [].
//   gifts.list   {requests?} -> data [{user, requests, time}] sent to the account (its id, a linked service id, or the
//                Facebook user id its linked Facebook token belongs to, as the Facebook stand-in's LocalAccounts answer).
//   gifts.send   {to: [ids], requests?} -> keeps one entry per recipient from the account (user = its Facebook user id
//                when it has one, else its id).
//   gifts.accept {from: [ids], requests?} -> removes the account's entries from those senders.
//   track, track.offline, log, log.add, notifications.enqueue -> kept (Tracked, Logs, Notifications); track.offline answers
//                data {session} with the account's current session.
//   track.deposit {level, platform, receipt, gold, iso, amount} -> purchase validation. The receipt is the store payload
//                {"json": "<purchase json>", "signature": "..."}; the purchase json must hold orderId and productId with
//                purchaseState 0, and an orderId is accepted once. A signature is verified (SHA1withRSA) against
//                StorePublicKey (base64 X.509 key, as Google Play gives); with no key a signed receipt cannot be verified
//                and fails. An unsigned receipt (only the billing stand-in's test mode makes one) is a test purchase.
//                Verified -> data {id, inApp: [{product_id, transaction_id}], test}; not verified -> "ok" with no data
//                (the client's ValidationResult.Failed).
//
// Bundles: each sub-folder of bundlesFolder is a bundle named after the folder (files outside sub-folders are not bundles).
// Its zip (the AssetBundle stand-in's format, see stubs/UnityEngine/Networking.cs) has one entry per file, named by the
// file's path relative to the bundle folder, '/'-separated (files and folders starting with '.' are skipped). Write there
// the full asset path (settings/Assets/SettingsBundles/quests.xml) or a tail of it (settings/quests.xml,
// settings/Levels/Match3Levels.xml): the stand-in's LoadAsset matches either. A bundle's version is taken from a hash of
// its files (1..99999, changes when the content changes); its size is the zip's length.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public sealed class GameServerStandIn : IDisposable
{
    public const int DefaultPort = 47615;
    public const string StateFileName = "game-server-state.json";
    public const int MismatchCode = 100;

    // ---- public API ----

    /// <summary>A request the server kept (tracked event, log, notification, validated deposit).</summary>
    public sealed class Record
    {
        public string Op;
        public string AccountId;
        public string Body;
        public long Time;
        public override string ToString() { return Op + " " + AccountId + " " + Body; }
    }

    /// <summary>A copy of an account as the server keeps it.</summary>
    public sealed class Account
    {
        public string Id;
        public string Token;
        public string Device;
        public List<string> Sessions = new List<string>();
        public Dictionary<string, string> Services = new Dictionary<string, string>();
        public string SaveJson;
        public string SaveDate;
        public string Lang;
    }

    private sealed class Gift
    {
        public string From;
        public string To;
        public bool Requests;
        public long Time;
    }

    private sealed class BundleInfo
    {
        public string Name;
        public int Version;
        public byte[] Zip;
    }

    public int Port { get; private set; }
    public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
    public string BundlesFolder { get; private set; }
    public string StateFolder { get; private set; }
    public bool IsRunning { get { return _listener != null && _listener.IsListening; } }

    /// <summary>Build numbers answered by "versions": below Least a hard update, below Latest a soft one (0 = none).</summary>
    public int LatestVersion { get; set; }
    public int LeastVersion { get; set; }
    /// <summary>state.check's isForcedToGetLogs.</summary>
    public bool ForceLogs { get; set; }
    /// <summary>state.load's debug / qa flags.</summary>
    public bool DebugFlag { get; set; }
    public bool QaFlag { get; set; }
    /// <summary>A/B test groups given at link.login (null: the groups the served ABTestScheme.xml names).</summary>
    public string[] AbGroups { get; set; }
    /// <summary>When set, the JSON array "offers" answers (instead of bundlesFolder/offers.json).</summary>
    public string OffersJson { get; set; }
    /// <summary>Base64 X.509 RSA public key that store receipt signatures are checked with (none: signed receipts fail).</summary>
    public string StorePublicKey { get; set; }
    /// <summary>One console line per request.</summary>
    public bool LogRequests { get; set; }

    private readonly object _lock = new object();
    private readonly byte[] _key;
    private HttpListener _listener;
    private Thread _thread;

    private readonly List<Account> _accounts = new List<Account>();
    private readonly List<Gift> _gifts = new List<Gift>();
    private readonly HashSet<string> _usedOrders = new HashSet<string>();
    private int _nextId = 1001;
    private long _lastDate;

    private readonly List<Record> _tracked = new List<Record>();
    private readonly List<Record> _logs = new List<Record>();
    private readonly List<Record> _notifications = new List<Record>();
    private readonly List<Record> _deposits = new List<Record>();
    private readonly List<string> _requests = new List<string>();
    private readonly Dictionary<string, BundleInfo> _bundleCache = new Dictionary<string, BundleInfo>();

    private GameServerStandIn(string bundlesFolder, byte[] key, string stateFolder)
    {
        BundlesFolder = bundlesFolder;
        StateFolder = stateFolder;
        _key = key ?? new byte[0];
        LogRequests = true;
    }

    public static GameServerStandIn Start(int port, string bundlesFolder, string serverKey, string stateFolder = null)
    {
        return Start(port, bundlesFolder, Encoding.UTF8.GetBytes(serverKey ?? string.Empty), stateFolder);
    }

    public static GameServerStandIn Start(int port, string bundlesFolder, byte[] serverKey, string stateFolder = null)
    {
        GameServerStandIn server = new GameServerStandIn(bundlesFolder, serverKey, stateFolder);
        server.LoadState();
        server.ApplySettings();
        server.Listen(port);
        return server;
    }

    public void Stop()
    {
        HttpListener listener = _listener;
        if (listener == null)
        {
            return;
        }
        _listener = null;
        try
        {
            listener.Stop();
            listener.Close();
        }
        catch (ObjectDisposedException)
        {
        }
        if (_thread != null && _thread != Thread.CurrentThread)
        {
            _thread.Join(2000);
        }
        _thread = null;
    }

    public void Dispose()
    {
        Stop();
    }

    // ---- read access for tests ----

    public string[] AccountIds { get { lock (_lock) return _accounts.Select(a => a.Id).ToArray(); } }

    public Account GetAccount(string id)
    {
        lock (_lock)
        {
            Account a = _accounts.FirstOrDefault(x => x.Id == id);
            return a == null ? null : Copy(a);
        }
    }

    public Account GetAccountByToken(string token)
    {
        lock (_lock)
        {
            Account a = ByToken(token);
            return a == null ? null : Copy(a);
        }
    }

    /// <summary>The save last stored for an account (the "state" JSON), or null.</summary>
    public string GetSaveJson(string accountId)
    {
        lock (_lock)
        {
            Account a = _accounts.FirstOrDefault(x => x.Id == accountId);
            return a == null ? null : a.SaveJson;
        }
    }

    public string GetSaveDate(string accountId)
    {
        lock (_lock)
        {
            Account a = _accounts.FirstOrDefault(x => x.Id == accountId);
            return a == null ? null : a.SaveDate;
        }
    }

    /// <summary>track / track.offline bodies, in order.</summary>
    public Record[] Tracked { get { lock (_lock) return _tracked.ToArray(); } }
    /// <summary>log / log.add bodies, in order.</summary>
    public Record[] Logs { get { lock (_lock) return _logs.ToArray(); } }
    public Record[] Notifications { get { lock (_lock) return _notifications.ToArray(); } }
    /// <summary>track.deposit requests that were verified.</summary>
    public Record[] Deposits { get { lock (_lock) return _deposits.ToArray(); } }
    /// <summary>Every request as its log line, in order.</summary>
    public string[] Requests { get { lock (_lock) return _requests.ToArray(); } }

    /// <summary>The bundles the list names now: name -> version.</summary>
    public Dictionary<string, int> GetBundleVersions()
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        foreach (BundleInfo b in ScanBundles())
        {
            result[b.Name] = b.Version;
        }
        return result;
    }

    // ---- listening ----

    private void Listen(int port)
    {
        Exception last = null;
        for (int attempt = 0; attempt < 10; attempt++)
        {
            int p = port > 0 ? port : FreePort();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
            try
            {
                listener.Start();
            }
            catch (HttpListenerException e)
            {
                last = e;
                listener.Close();
                if (port > 0)
                {
                    break;
                }
                continue;
            }
            Port = p;
            _listener = listener;
            _thread = new Thread(Loop);
            _thread.IsBackground = true;
            _thread.Name = "GameServerStandIn";
            _thread.Start(listener);
            if (LogRequests)
            {
                Console.WriteLine("[GameServer] listening on " + BaseUrl);
            }
            return;
        }
        throw new InvalidOperationException("The game server stand-in cannot listen on 127.0.0.1:" + port + ": " + (last == null ? "" : last.Message), last);
    }

    private static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int p = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return p;
    }

    private void Loop(object state)
    {
        HttpListener listener = (HttpListener)state;
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = listener.GetContext();
            }
            catch (Exception)
            {
                break;
            }
            try
            {
                Handle(ctx);
            }
            catch (Exception e)
            {
                Console.WriteLine("[GameServer] error: " + e.Message);
                try
                {
                    ctx.Response.StatusCode = 500;
                    ctx.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }

    private void Handle(HttpListenerContext ctx)
    {
        HttpListenerRequest req = ctx.Request;
        string path = req.RawUrl ?? "/";
        int q = path.IndexOf('?');
        if (q >= 0)
        {
            path = path.Substring(0, q);
        }
        path = Uri.UnescapeDataString(path);
        while (path.Contains("//"))
        {
            path = path.Replace("//", "/");
        }
        path = path.Trim('/');

        byte[] body;
        using (MemoryStream ms = new MemoryStream())
        {
            if (req.HasEntityBody)
            {
                req.InputStream.CopyTo(ms);
            }
            body = ms.ToArray();
        }

        int httpStatus = 200;
        byte[] answer;
        string contentType = "application/json";
        string summary;
        if (path.StartsWith("v2-bundles/", StringComparison.Ordinal))
        {
            answer = BundleFile(path.Substring("v2-bundles/".Length));
            if (answer == null)
            {
                httpStatus = 404;
                answer = Encoding.UTF8.GetBytes("Not found");
                contentType = "text/plain";
                summary = "404";
            }
            else
            {
                contentType = "application/octet-stream";
                summary = answer.Length + " bytes";
            }
        }
        else if (path.StartsWith("v2/", StringComparison.Ordinal))
        {
            JsonObject result = Operation(path.Substring(3), req, body);
            if (result == null)
            {
                httpStatus = 404;
                answer = Encoding.UTF8.GetBytes("Not found");
                contentType = "text/plain";
                summary = "404";
            }
            else
            {
                answer = Encoding.UTF8.GetBytes(result.ToJsonString());
                string status = (string)result["status"];
                summary = status == "ok" ? "ok" : status + " " + (int)result["code"] + " " + (string)result["gameErrorMessage"];
            }
        }
        else
        {
            httpStatus = 404;
            answer = Encoding.UTF8.GetBytes("Not found");
            contentType = "text/plain";
            summary = "404";
        }

        string line = req.HttpMethod + " " + path + " -> " + summary;
        lock (_lock)
        {
            _requests.Add(line);
        }
        if (LogRequests)
        {
            Console.WriteLine("[GameServer] " + line);
        }

        HttpListenerResponse resp = ctx.Response;
        resp.StatusCode = httpStatus;
        resp.ContentType = contentType;
        resp.ContentLength64 = answer.Length;
        resp.OutputStream.Write(answer, 0, answer.Length);
        resp.OutputStream.Close();
        resp.Close();
    }

    // ---- operations ----

    private static readonly HashSet<string> SignedOps = new HashSet<string>
    {
        "link.login", "link.service", "track", "track.deposit", "track.offline", "log.add"
    };

    private JsonObject Operation(string op, HttpListenerRequest req, byte[] body)
    {
        if (op.StartsWith("bundles/", StringComparison.Ordinal))
        {
            string[] parts = op.Split('/');
            if (parts.Length != 3)
            {
                return null;
            }
            return BundleList();
        }

        switch (op)
        {
            case "link.login":
            case "link.service":
            case "versions":
            case "offers":
            case "state.load":
            case "state.save":
            case "state.check":
            case "gifts.list":
            case "gifts.send":
            case "gifts.accept":
            case "track":
            case "track.deposit":
            case "track.offline":
            case "log":
            case "log.add":
            case "notifications.enqueue":
                break;
            default:
                return Error(404, "unknown operation " + op);
        }

        string signature = req.Headers["X-Signature"];
        if (!string.IsNullOrEmpty(signature) || SignedOps.Contains(op))
        {
            if (string.IsNullOrEmpty(signature))
            {
                return Error(403, "missing signature");
            }
            if (!SignatureMatches(body, signature))
            {
                return Error(403, "bad signature");
            }
        }

        string text = Encoding.UTF8.GetString(body);
        switch (op)
        {
            case "versions":
                ApplySettings();
                return Versions();
            case "offers":
                return Offers();
            case "link.login":
                ApplySettings();
                return Login(text);
            case "log":
                return Keep(_logs, op, null, text);
        }

        // Every other operation acts for an account.
        string scheme;
        Account account = Authorize(req.Headers["Authorization"], out scheme);
        if (account == null)
        {
            return Error(401, "unauthorized");
        }
        if (op == "link.service" && scheme != "Bearer")
        {
            return Error(401, "link.service needs the account token");
        }

        switch (op)
        {
            case "link.service":
                return LinkService(account, text);
            case "state.load":
                return LoadSave(account);
            case "state.save":
                return StoreSave(account, text);
            case "state.check":
                ApplySettings();
                return Check(account);
            case "gifts.list":
                return GiftsList(account, text);
            case "gifts.send":
                return GiftsSend(account, text);
            case "gifts.accept":
                return GiftsAccept(account, text);
            case "track":
                return Keep(_tracked, op, account.Id, text);
            case "track.offline":
            {
                Keep(_tracked, op, account.Id, text);
                JsonObject data = new JsonObject();
                lock (_lock)
                {
                    data["session"] = account.Sessions.Count > 0 ? account.Sessions[account.Sessions.Count - 1] : "";
                }
                return Ok(data);
            }
            case "log.add":
                return Keep(_logs, op, account.Id, text);
            case "notifications.enqueue":
                return Keep(_notifications, op, account.Id, text);
            case "track.deposit":
                return Deposit(account, text);
        }
        return Error(404, "unknown operation " + op);
    }

    private bool SignatureMatches(byte[] body, string signature)
    {
        byte[] mac;
        using (HMACSHA256 hmac = new HMACSHA256(_key))
        {
            mac = hmac.ComputeHash(body);
        }
        string expected = Convert.ToHexString(mac).ToLowerInvariant();
        return CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(signature.Trim()));
    }

    private Account Authorize(string header, out string scheme)
    {
        scheme = null;
        if (string.IsNullOrEmpty(header))
        {
            return null;
        }
        header = header.Trim();
        int space = header.IndexOf(' ');
        if (space <= 0)
        {
            return null;
        }
        scheme = header.Substring(0, space);
        string value = header.Substring(space + 1).Trim();
        if (value.Length == 0)
        {
            return null;
        }
        lock (_lock)
        {
            switch (scheme)
            {
                case "Session":
                    return _accounts.FirstOrDefault(a => a.Sessions.Contains(value));
                case "Bearer":
                    return ByToken(value);
                case "Facebook":
                    return ByService("facebook", value);
                case "Device":
                    return _accounts.LastOrDefault(a => a.Device == value);
            }
        }
        return null;
    }

    private JsonObject Versions()
    {
        JsonObject data = new JsonObject();
        data["android"] = LatestVersion.ToString(CultureInfo.InvariantCulture);
        data["androidLeast"] = LeastVersion.ToString(CultureInfo.InvariantCulture);
        data["ios"] = LatestVersion.ToString(CultureInfo.InvariantCulture);
        data["iosLeast"] = LeastVersion.ToString(CultureInfo.InvariantCulture);
        return Ok(data);
    }

    private JsonObject Offers()
    {
        string json = OffersJson;
        if (json == null && !string.IsNullOrEmpty(BundlesFolder))
        {
            string file = Path.Combine(BundlesFolder, "offers.json");
            if (File.Exists(file))
            {
                json = File.ReadAllText(file);
            }
        }
        JsonNode data = null;
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                data = JsonNode.Parse(json, null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                Console.WriteLine("[GameServer] offers.json: " + e.Message);
            }
        }
        if (!(data is JsonArray))
        {
            data = new JsonArray();
        }
        return Ok(data);
    }

    private JsonObject Login(string text)
    {
        JsonObject body = ParseObject(text);
        if (body == null)
        {
            return Error(400, "bad request");
        }
        string token = Str(body, "token");
        string device = Str(body, "device");
        string[] services = { "facebook", "gplay", "gamecenter" };
        Account account;
        string reason = null;
        string session;
        lock (_lock)
        {
            account = string.IsNullOrEmpty(token) ? null : ByToken(token);
            if (account == null && !string.IsNullOrEmpty(token))
            {
                // A token this server never gave or has forgotten: a new, empty account under that token.
                account = NewAccount(token);
            }
            foreach (string service in services)
            {
                string value = Str(body, service);
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }
                Account linked = ByService(service, value);
                if (linked != null && account != null && linked != account)
                {
                    // The service belongs to another account: answer that one; the client resolves the conflict.
                    account = linked;
                    reason = service;
                    break;
                }
                if (linked != null && account == null)
                {
                    account = linked;
                }
            }
            if (account == null)
            {
                account = NewAccount(null);
            }
            if (reason == null)
            {
                foreach (string service in services)
                {
                    string value = Str(body, service);
                    if (!string.IsNullOrEmpty(value) && ByService(service, value) == null)
                    {
                        account.Services[service] = value;
                    }
                }
            }
            if (!string.IsNullOrEmpty(device))
            {
                account.Device = device;
            }
            session = NewSecret(12);
            account.Sessions.Add(session);
            SaveState();
        }
        JsonObject data = new JsonObject();
        data["id"] = account.Id;
        data["token"] = account.Token;
        data["session"] = session;
        data["reason"] = reason ?? "";
        JsonArray ab = new JsonArray();
        foreach (string g in AbGroups ?? SchemeGroups())
        {
            ab.Add(g);
        }
        data["ab"] = ab;
        return Ok(data);
    }

    private JsonObject LinkService(Account account, string text)
    {
        JsonObject body = ParseObject(text);
        string service = body == null ? null : Str(body, "service");
        string value = body == null ? null : Str(body, "token");
        if (string.IsNullOrEmpty(service) || string.IsNullOrEmpty(value))
        {
            return Error(400, "service and token needed");
        }
        lock (_lock)
        {
            foreach (Account other in _accounts)
            {
                string v;
                if (other != account && other.Services.TryGetValue(service, out v) && v == value)
                {
                    other.Services.Remove(service);
                }
            }
            account.Services[service] = value;
            SaveState();
        }
        return Ok(null);
    }

    private JsonObject LoadSave(Account account)
    {
        JsonObject data = new JsonObject();
        lock (_lock)
        {
            if (account.SaveJson != null)
            {
                data["state"] = JsonNode.Parse(account.SaveJson);
            }
            data["date"] = account.SaveDate ?? "0";
        }
        data["ts"] = Now().ToString(CultureInfo.InvariantCulture);
        data["debug"] = DebugFlag;
        data["qa"] = QaFlag;
        return Ok(data);
    }

    private JsonObject StoreSave(Account account, string text)
    {
        JsonObject body = ParseObject(text);
        if (body == null || !(body["state"] is JsonObject))
        {
            return Error(400, "state needed");
        }
        long previous = 0;
        JsonNode p = body["previous"];
        if (p != null)
        {
            string ps = p.GetValueKind() == JsonValueKind.String ? (string)p : p.ToJsonString();
            long.TryParse(ps, NumberStyles.Integer, CultureInfo.InvariantCulture, out previous);
        }
        string date;
        lock (_lock)
        {
            if (account.SaveDate != null && account.SaveDate != previous.ToString(CultureInfo.InvariantCulture))
            {
                return Error(MismatchCode, "save date mismatch: stored " + account.SaveDate + ", previous " + previous);
            }
            long now = Math.Max(Now(), _lastDate + 1);
            _lastDate = now;
            date = now.ToString(CultureInfo.InvariantCulture);
            account.SaveJson = body["state"].ToJsonString();
            account.SaveDate = date;
            account.Lang = Str(body, "lang");
            SaveState();
        }
        JsonObject data = new JsonObject();
        data["date"] = date;
        data["ts"] = Now().ToString(CultureInfo.InvariantCulture);
        return Ok(data);
    }

    private JsonObject Check(Account account)
    {
        int requests, gifts;
        lock (_lock)
        {
            List<Gift> mine = _gifts.Where(g => IsFor(g, account)).ToList();
            requests = mine.Count(g => g.Requests);
            gifts = mine.Count(g => !g.Requests);
        }
        JsonObject data = new JsonObject();
        data["requests"] = requests;
        data["gifts"] = gifts;
        data["isForcedToGetLogs"] = ForceLogs;
        data["payments"] = new JsonArray();
        return Ok(data);
    }

    private JsonObject GiftsList(Account account, string text)
    {
        JsonObject body = ParseObject(text) ?? new JsonObject();
        bool requests = Bool(body, "requests");
        JsonArray list = new JsonArray();
        lock (_lock)
        {
            foreach (Gift g in _gifts.Where(x => x.Requests == requests && IsFor(x, account)))
            {
                JsonObject item = new JsonObject();
                item["user"] = g.From;
                item["requests"] = g.Requests;
                item["time"] = g.Time;
                list.Add(item);
            }
        }
        return Ok(list);
    }

    private JsonObject GiftsSend(Account account, string text)
    {
        JsonObject body = ParseObject(text);
        JsonArray to = body == null ? null : body["to"] as JsonArray;
        if (to == null)
        {
            return Error(400, "to needed");
        }
        bool requests = Bool(body, "requests");
        lock (_lock)
        {
            foreach (JsonNode n in to)
            {
                string id = NodeText(n);
                if (!string.IsNullOrEmpty(id))
                {
                    _gifts.Add(new Gift { From = FacebookId(account) ?? account.Id, To = id, Requests = requests, Time = Now() });
                }
            }
            SaveState();
        }
        return Ok(null);
    }

    private JsonObject GiftsAccept(Account account, string text)
    {
        JsonObject body = ParseObject(text);
        JsonArray from = body == null ? null : body["from"] as JsonArray;
        if (from == null)
        {
            return Error(400, "from needed");
        }
        bool requests = Bool(body, "requests");
        HashSet<string> senders = new HashSet<string>(from.Select(NodeText).Where(x => !string.IsNullOrEmpty(x)));
        lock (_lock)
        {
            _gifts.RemoveAll(g => g.Requests == requests && senders.Contains(g.From) && IsFor(g, account));
            SaveState();
        }
        return Ok(null);
    }

    private JsonObject Deposit(Account account, string text)
    {
        JsonObject body = ParseObject(text);
        if (body == null)
        {
            return Error(400, "bad request");
        }
        string receipt = Str(body, "receipt");
        JsonObject payload = ParseObject(receipt);
        string purchaseJson = payload == null ? null : Str(payload, "json");
        string signature = payload == null ? null : Str(payload, "signature");
        JsonObject purchase = ParseObject(purchaseJson);
        string orderId = purchase == null ? null : Str(purchase, "orderId");
        string productId = purchase == null ? null : Str(purchase, "productId");
        string state = purchase == null ? null : Str(purchase, "purchaseState");
        bool test = string.IsNullOrEmpty(signature);
        bool verified = !string.IsNullOrEmpty(orderId) && !string.IsNullOrEmpty(productId) && (state == null || state == "0")
            && (test || SignatureVerifies(purchaseJson, signature));
        if (!verified)
        {
            return Ok(null);
        }
        lock (_lock)
        {
            if (!_usedOrders.Add(orderId))
            {
                return Ok(null);
            }
            _deposits.Add(new Record { Op = "track.deposit", AccountId = account.Id, Body = text, Time = Now() });
            SaveState();
        }
        JsonObject data = new JsonObject();
        data["id"] = orderId;
        JsonObject inApp = new JsonObject();
        inApp["product_id"] = productId;
        inApp["transaction_id"] = orderId;
        data["inApp"] = new JsonArray(inApp);
        data["test"] = test;
        return Ok(data);
    }

    private bool SignatureVerifies(string signedText, string signature)
    {
        if (string.IsNullOrEmpty(StorePublicKey))
        {
            return false;
        }
        try
        {
            using (RSA rsa = RSA.Create())
            {
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(StorePublicKey), out _);
                return rsa.VerifyData(Encoding.UTF8.GetBytes(signedText), Convert.FromBase64String(signature),
                    HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    private JsonObject Keep(List<Record> list, string op, string accountId, string text)
    {
        lock (_lock)
        {
            list.Add(new Record { Op = op, AccountId = accountId, Body = text, Time = Now() });
        }
        return Ok(null);
    }

    // ---- bundles ----

    private JsonObject BundleList()
    {
        JsonObject data = new JsonObject();
        foreach (BundleInfo b in ScanBundles())
        {
            JsonObject entry = new JsonObject();
            entry["v"] = b.Version;
            entry["fs"] = b.Zip.Length;
            data[b.Name] = entry;
        }
        return Ok(data);
    }

    // <platform>/gv<major>/v<version>/<name>.bundle
    private byte[] BundleFile(string rest)
    {
        string[] parts = rest.Split('/');
        if (parts.Length != 4 || !parts[1].StartsWith("gv", StringComparison.Ordinal) || !parts[2].StartsWith("v", StringComparison.Ordinal)
            || !parts[3].EndsWith(".bundle", StringComparison.Ordinal))
        {
            return null;
        }
        int version;
        if (!int.TryParse(parts[2].Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out version))
        {
            return null;
        }
        string name = parts[3].Substring(0, parts[3].Length - ".bundle".Length);
        BundleInfo b = ScanBundles().FirstOrDefault(x => x.Name == name);
        if (b == null || b.Version != version)
        {
            return null;
        }
        return b.Zip;
    }

    private List<BundleInfo> ScanBundles()
    {
        List<BundleInfo> result = new List<BundleInfo>();
        if (string.IsNullOrEmpty(BundlesFolder) || !Directory.Exists(BundlesFolder))
        {
            return result;
        }
        List<string> dirs = Directory.GetDirectories(BundlesFolder).Where(d => !Path.GetFileName(d).StartsWith(".", StringComparison.Ordinal)).ToList();
        dirs.Sort(StringComparer.Ordinal);
        foreach (string dir in dirs)
        {
            string name = Path.GetFileName(dir);
            List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
            CollectFiles(dir, "", files);
            files.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
            int version;
            using (IncrementalHash hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256))
            {
                foreach (KeyValuePair<string, byte[]> f in files)
                {
                    hash.AppendData(Encoding.UTF8.GetBytes(f.Key + "\0" + f.Value.Length + "\0"));
                    hash.AppendData(f.Value);
                }
                byte[] h = hash.GetHashAndReset();
                version = (int)(BitConverter.ToUInt32(h, 0) % 99999u) + 1;
            }
            BundleInfo info;
            lock (_lock)
            {
                if (!_bundleCache.TryGetValue(name, out info) || info.Version != version)
                {
                    info = new BundleInfo { Name = name, Version = version, Zip = Zip(files) };
                    _bundleCache[name] = info;
                }
            }
            result.Add(info);
        }
        return result;
    }

    private static void CollectFiles(string dir, string prefix, List<KeyValuePair<string, byte[]>> files)
    {
        foreach (string file in Directory.GetFiles(dir))
        {
            string fileName = Path.GetFileName(file);
            if (!fileName.StartsWith(".", StringComparison.Ordinal))
            {
                files.Add(new KeyValuePair<string, byte[]>(prefix + fileName, File.ReadAllBytes(file)));
            }
        }
        foreach (string sub in Directory.GetDirectories(dir))
        {
            string subName = Path.GetFileName(sub);
            if (!subName.StartsWith(".", StringComparison.Ordinal))
            {
                CollectFiles(sub, prefix + subName + "/", files);
            }
        }
    }

    private static byte[] Zip(List<KeyValuePair<string, byte[]>> files)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                DateTimeOffset stamp = new DateTimeOffset(2017, 1, 1, 0, 0, 0, TimeSpan.Zero);
                foreach (KeyValuePair<string, byte[]> f in files)
                {
                    ZipArchiveEntry entry = zip.CreateEntry(f.Key, CompressionLevel.Optimal);
                    entry.LastWriteTime = stamp;
                    using (Stream s = entry.Open())
                    {
                        s.Write(f.Value, 0, f.Value.Length);
                    }
                }
            }
            return ms.ToArray();
        }
    }

    // ---- accounts ----

    private Account ByToken(string token)
    {
        return string.IsNullOrEmpty(token) ? null : _accounts.FirstOrDefault(a => a.Token == token);
    }

    private Account ByService(string service, string value)
    {
        string v;
        return _accounts.FirstOrDefault(a => a.Services.TryGetValue(service, out v) && v == value);
    }

    private Account NewAccount(string token)
    {
        Account a = new Account();
        a.Id = (_nextId++).ToString(CultureInfo.InvariantCulture);
        a.Token = string.IsNullOrEmpty(token) ? NewSecret(16) : token;
        _accounts.Add(a);
        return a;
    }

    private static bool IsFor(Gift g, Account account)
    {
        return g.To == account.Id || account.Services.Values.Contains(g.To) || g.To == FacebookId(account);
    }

    // The Facebook user id of the account's linked Facebook token (the Graph's answer for that token), or null.
    private static string FacebookId(Account account)
    {
        string token;
        return account.Services.TryGetValue("facebook", out token) ? Facebook.Unity.StandIn.LocalAccounts.UserIdOf(token) : null;
    }

    // The A/B groups the served content tests: every ABGroup name in the bundles' ABTestScheme.xml files.
    private string[] SchemeGroups()
    {
        if (string.IsNullOrEmpty(BundlesFolder) || !Directory.Exists(BundlesFolder))
        {
            return new string[0];
        }
        return Directory.GetFiles(BundlesFolder, "ABTestScheme.xml", SearchOption.AllDirectories)
            .SelectMany(f => System.Xml.Linq.XDocument.Load(f).Descendants("ABGroup"))
            .Select(g => (string)g.Attribute("name")).Where(n => !string.IsNullOrEmpty(n)).Distinct().ToArray();
    }

    // What a run sets in <stateFolder>/settings.json: latestVersion, leastVersion, abGroups, forceLogs, qa.
    private void ApplySettings()
    {
        string path = string.IsNullOrEmpty(StateFolder) ? null : Path.Combine(StateFolder, "settings.json");
        JsonObject settings = path != null && File.Exists(path) ? ParseObject(File.ReadAllText(path)) : null;
        if (settings == null)
        {
            return;
        }
        if (settings["latestVersion"] != null)
        {
            LatestVersion = (int)settings["latestVersion"];
        }
        if (settings["leastVersion"] != null)
        {
            LeastVersion = (int)settings["leastVersion"];
        }
        if (settings["forceLogs"] != null)
        {
            ForceLogs = (bool)settings["forceLogs"];
        }
        if (settings["qa"] != null)
        {
            QaFlag = (bool)settings["qa"];
        }
        if (settings["abGroups"] is JsonArray groups)
        {
            AbGroups = groups.Select(NodeText).ToArray();
        }
    }

    private static string NewSecret(int bytes)
    {
        return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
    }

    private static Account Copy(Account a)
    {
        Account c = new Account();
        c.Id = a.Id;
        c.Token = a.Token;
        c.Device = a.Device;
        c.Sessions = new List<string>(a.Sessions);
        c.Services = new Dictionary<string, string>(a.Services);
        c.SaveJson = a.SaveJson;
        c.SaveDate = a.SaveDate;
        c.Lang = a.Lang;
        return c;
    }

    // ---- state file ----

    private string StatePath
    {
        get { return string.IsNullOrEmpty(StateFolder) ? null : Path.Combine(StateFolder, StateFileName); }
    }

    private void LoadState()
    {
        string path = StatePath;
        if (path == null || !File.Exists(path))
        {
            return;
        }
        JsonObject root = ParseObject(File.ReadAllText(path));
        if (root == null)
        {
            Console.WriteLine("[GameServer] " + path + " is not readable; starting empty");
            return;
        }
        lock (_lock)
        {
            JsonNode n = root["nextId"];
            if (n != null)
            {
                _nextId = (int)n;
            }
            n = root["lastDate"];
            if (n != null)
            {
                _lastDate = (long)n;
            }
            JsonArray accounts = root["accounts"] as JsonArray;
            if (accounts != null)
            {
                foreach (JsonNode an in accounts)
                {
                    JsonObject ao = an as JsonObject;
                    if (ao == null)
                    {
                        continue;
                    }
                    Account a = new Account();
                    a.Id = Str(ao, "id");
                    a.Token = Str(ao, "token");
                    a.Device = Str(ao, "device");
                    a.SaveDate = Str(ao, "saveDate");
                    a.Lang = Str(ao, "lang");
                    JsonNode save = ao["save"];
                    a.SaveJson = save == null ? null : save.ToJsonString();
                    JsonArray sessions = ao["sessions"] as JsonArray;
                    if (sessions != null)
                    {
                        a.Sessions.AddRange(sessions.Select(NodeText).Where(x => !string.IsNullOrEmpty(x)));
                    }
                    JsonObject services = ao["services"] as JsonObject;
                    if (services != null)
                    {
                        foreach (KeyValuePair<string, JsonNode> s in services)
                        {
                            a.Services[s.Key] = NodeText(s.Value);
                        }
                    }
                    _accounts.Add(a);
                }
            }
            JsonArray gifts = root["gifts"] as JsonArray;
            if (gifts != null)
            {
                foreach (JsonNode gn in gifts)
                {
                    JsonObject go = gn as JsonObject;
                    if (go != null)
                    {
                        _gifts.Add(new Gift { From = Str(go, "from"), To = Str(go, "to"), Requests = Bool(go, "requests"), Time = go["time"] == null ? 0 : (long)go["time"] });
                    }
                }
            }
            JsonArray orders = root["usedOrders"] as JsonArray;
            if (orders != null)
            {
                foreach (JsonNode o in orders)
                {
                    _usedOrders.Add(NodeText(o));
                }
            }
        }
    }

    // Called with _lock held.
    private void SaveState()
    {
        string path = StatePath;
        if (path == null)
        {
            return;
        }
        JsonObject root = new JsonObject();
        root["nextId"] = _nextId;
        root["lastDate"] = _lastDate;
        JsonArray accounts = new JsonArray();
        foreach (Account a in _accounts)
        {
            JsonObject ao = new JsonObject();
            ao["id"] = a.Id;
            ao["token"] = a.Token;
            ao["device"] = a.Device;
            ao["saveDate"] = a.SaveDate;
            ao["lang"] = a.Lang;
            ao["save"] = a.SaveJson == null ? null : JsonNode.Parse(a.SaveJson);
            JsonArray sessions = new JsonArray();
            foreach (string s in a.Sessions)
            {
                sessions.Add(s);
            }
            ao["sessions"] = sessions;
            JsonObject services = new JsonObject();
            foreach (KeyValuePair<string, string> s in a.Services)
            {
                services[s.Key] = s.Value;
            }
            ao["services"] = services;
            accounts.Add(ao);
        }
        root["accounts"] = accounts;
        JsonArray gifts = new JsonArray();
        foreach (Gift g in _gifts)
        {
            JsonObject go = new JsonObject();
            go["from"] = g.From;
            go["to"] = g.To;
            go["requests"] = g.Requests;
            go["time"] = g.Time;
            gifts.Add(go);
        }
        root["gifts"] = gifts;
        JsonArray orders = new JsonArray();
        foreach (string o in _usedOrders)
        {
            orders.Add(o);
        }
        root["usedOrders"] = orders;
        Directory.CreateDirectory(StateFolder);
        string tmp = path + ".tmp";
        File.WriteAllText(tmp, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        File.Move(tmp, path, true);
    }

    // ---- JSON helpers ----

    private static JsonObject Ok(JsonNode data)
    {
        JsonObject o = new JsonObject();
        o["status"] = "ok";
        o["code"] = 0;
        if (data != null)
        {
            o["data"] = data;
        }
        return o;
    }

    private static JsonObject Error(int code, string message)
    {
        JsonObject o = new JsonObject();
        o["status"] = "error";
        o["code"] = code;
        o["gameErrorMessage"] = message;
        return o;
    }

    private static JsonObject ParseObject(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        try
        {
            return JsonNode.Parse(text) as JsonObject;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static string Str(JsonObject o, string name)
    {
        JsonNode n;
        if (o == null || !o.TryGetPropertyValue(name, out n) || n == null)
        {
            return null;
        }
        return NodeText(n);
    }

    private static string NodeText(JsonNode n)
    {
        if (n == null)
        {
            return null;
        }
        JsonValueKind kind = n.GetValueKind();
        if (kind == JsonValueKind.String)
        {
            return (string)n;
        }
        if (kind == JsonValueKind.Null)
        {
            return null;
        }
        return n.ToJsonString();
    }

    private static bool Bool(JsonObject o, string name)
    {
        string s = Str(o, name);
        return s == "true" || s == "1" || s == "True";
    }

    private static long Now()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
