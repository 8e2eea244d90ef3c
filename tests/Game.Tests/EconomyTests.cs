/*
 * The garden's economy through the game's own classes: currencies kept by ProgressData and moved
 * by GameController, gift packs and weighted packs applied, a store purchase validated by the game
 * server's answer (and refused without it), a saves conflict resolved each way, and analytics events
 * reaching devtodev and the server's track. The settings
 * the game loads from Resources are made here in code; the game server is a small HTTP listener
 * on loopback that answers the operations a test needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Assets.Scripts.Core;
using Gifts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

[Collection("Engine")]
public class EconomyTests : IDisposable
{
    /// <summary>
    /// The expected balances below are built from these two values: CurrencySettings gets them as
    /// start values, and the assertions add to or subtract from them.
    /// </summary>
    private const int START_COINS = 100;
    private const int START_STARS = 5;

    // The saves these tests write and delete live in a folder of their own.
    private readonly GameContent _content = new GameContent();

    /// <summary>
    /// This stays null in tests that never call StartServerConnection. The purchase test also stops
    /// the server itself and sets this back to null before the test ends.
    /// </summary>
    private TestGameServer _server;

    public EconomyTests()
    {
        // Every test gets the full set of settings under a placeholder URL. StartServerConnection
        // registers them again with the listener's real address.
        RegisterSettings("http://127.0.0.1:1/");
    }

    public void Dispose()
    {
        // A null check is needed because this is only set once a test starts a server, and the
        // purchase test clears it after stopping the server.
        if (_server != null)
        {
            _server.Dispose();
        }
        // The content is disposed last. This resets the runner, clears the device paths and
        // deletes the test's folder.
        _content.Dispose();
    }

    [Fact]
    public void CurrenciesAreAddedAndSpentButNeverGoBelowZero()
    {
        // Traced: coins go 100 → 150 → 30, a spend of 31 is refused, and stars go 5 → 0, after
        // which a spend of 1 is refused.
        GameController game = StartGame();
        List<int> changes = new List<int>();
        // Each entry is the new value of whichever currency changed, so coins and stars share this
        // one list.
        game.OnCurrencyChanged += (type, args) => changes.Add(args.New);

        Assert.Equal(START_COINS, game.GetCoins());
        Assert.Equal(START_STARS, game.GetStars());

        game.AddCurrency(50, SoftCurrencyType.Coins);
        Assert.Equal(150, game.GetCurrency(SoftCurrencyType.Coins));
        Assert.True(game.HasCurrencyAmount(150, SoftCurrencyType.Coins));

        Assert.True(game.TrySubstractCurrency(120, SoftCurrencyType.Coins));
        Assert.Equal(30, game.GetCoins());

        // A spend larger than the balance returns false and leaves the balance unchanged; it does
        // not clamp the balance to zero.
        Assert.False(game.TrySubstractCurrency(31, SoftCurrencyType.Coins));
        Assert.Equal(30, game.GetCoins());
        Assert.False(game.HasCurrencyAmount(31, SoftCurrencyType.Coins));

        Assert.True(game.TrySubstractCurrency(5, SoftCurrencyType.Stars));
        Assert.False(game.TrySubstractCurrency(1, SoftCurrencyType.Stars));
        Assert.Equal(0, game.GetStars());

        // Negative amounts throw instead of being treated as a spend or a gain. The next assertion
        // checks that they left the coins untouched.
        Assert.ThrowsAny<Exception>(() => game.AddCurrency(-1, SoftCurrencyType.Coins));
        Assert.ThrowsAny<Exception>(() => game.TrySubstractCurrency(-1, SoftCurrencyType.Coins));
        Assert.Equal(30, game.GetCoins());
        // Only the three successful changes raised the event. Refused spends and calls that threw
        // added nothing to the list.
        Assert.Equal(new List<int> { 150, 30, 0 }, changes);
    }

    [Fact]
    public void AGiftsPackGivesEveryGiftItHolds()
    {
        GameController game = StartGame();
        GiftsPack pack = ScriptableObject.CreateInstance<GiftsPack>();
        pack.name = "Chapter1Reward";
        // The assertion below expects this gift, with currency type 0, to land in coins.
        pack.giftList.Add(MakeGift<CurrencyGift>("{\"giftName\":\"Coins\",\"value\":40,\"currencyType\":0}"));
        // The booster type is written as its enum number so the JSON field matches the serialized
        // value.
        pack.giftList.Add(MakeGift<BoosterGift>("{\"giftName\":\"Hammer\",\"value\":2,\"boosterType\":" + (int)BoosterType.Hammer + "}"));
        AllGiftsPacks all = ScriptableObject.CreateInstance<AllGiftsPacks>();
        all.packs.Add(pack);

        // Packs are looked up by their name. An unknown name gives null, and so does a gift index
        // past the end (this pack holds indexes 0 and 1).
        BasePack found = all.GetPack("Chapter1Reward");
        Assert.Same(pack, found);
        Assert.Null(all.GetPack("Chapter2Reward"));
        Assert.Null(found.GetGift(2));

        found.ApplyAllGifts();

        Assert.Equal(START_COINS + 40, game.GetCoins());
        Assert.Equal(2, StorageController.Instance.Progress.GetBooster(BoosterType.Hammer));
        // The analytics product name depends on the gift's kind: "Gold" for this currency gift,
        // and "Booster" plus the booster type for the booster gift.
        Assert.Equal("Gold", GiftAnaliticsUtils.GetProductNameByGift(pack.GetGift(0)));
        Assert.Equal("BoosterHammer", GiftAnaliticsUtils.GetProductNameByGift(pack.GetGift(1)));
    }

    [Fact]
    public void AWeightedPackDrawsItsGiftsByWeight()
    {
        GameController game = StartGame();
        WeightedGiftsPack pack = ScriptableObject.CreateInstance<WeightedGiftsPack>();
        CurrencyGift never = MakeGift<CurrencyGift>("{\"giftName\":\"Never\",\"value\":1000,\"currencyType\":0,\"weight\":0}");
        CurrencyGift always = MakeGift<CurrencyGift>("{\"giftName\":\"Coins\",\"value\":7,\"currencyType\":0,\"weight\":3}");
        pack.Gifts.Collection.Add(never);
        pack.Gifts.Collection.Add(always);

        // With weights 0 and 3, every one of the 50 draws must return the weight-3 gift. The
        // weight-0 gift is still reachable by its index.
        for (int i = 0; i < 50; i++)
        {
            Assert.Same(always, pack.Gifts.GetRandomWeightedItem());
        }
        Assert.Same(never, pack.GetGift(0));

        pack.ApplyAllGifts();
        // Coins rise by 7, not 1007, so applying a weighted pack does not give the weight-zero
        // gift.
        Assert.Equal(START_COINS + 7, game.GetCoins());
    }

    [Fact]
    public void APurchaseCountsOnlyWhenTheServerValidatesIt()
    {
        StartServerConnection();
        DepositDTO deposit = new DepositDTO { level = 3, platform = "android", receipt = "receipt-1", gold = 500, iso = "USD", amount = 1.99f };

        // The answer's shape decides the result. With an id and test false it is Success; with
        // test true it is SuccessTest; with no data it is Failed; and with no server at all it is
        // Error.
        _server.Answer("track.deposit", "{\"status\":\"ok\",\"data\":{\"id\":\"tx-1\",\"test\":false}}");
        ValidationResult? result = null;
        ValidationResponse.ValidationData data = null;
        GameServer.Instance.ValidatePurchase(deposit, (r, d) => { result = r; data = d; });
        // RunUntil plays frames until the callback has run, giving up after 10 seconds. The HTTP
        // answer arrives from the listener's thread in between frames.
        Assert.True(Runner.RunUntil(() => result.HasValue, 10f));
        Assert.Equal(ValidationResult.Success, result.Value);
        Assert.Equal("tx-1", data.id);
        // The request body sent to the server carries the deposit's receipt.
        Assert.Contains("receipt-1", _server.LastBody("track.deposit"));

        _server.Answer("track.deposit", "{\"status\":\"ok\",\"data\":{\"id\":\"tx-2\",\"test\":true}}");
        result = null;
        GameServer.Instance.ValidatePurchase(deposit, (r, d) => { result = r; });
        Assert.True(Runner.RunUntil(() => result.HasValue, 10f));
        Assert.Equal(ValidationResult.SuccessTest, result.Value);

        _server.Answer("track.deposit", "{\"status\":\"ok\"}");
        result = null;
        GameServer.Instance.ValidatePurchase(deposit, (r, d) => { result = r; });
        Assert.True(Runner.RunUntil(() => result.HasValue, 10f));
        Assert.Equal(ValidationResult.Failed, result.Value);

        // With the listener stopped, the request cannot be answered. Setting the field to null
        // keeps Dispose from stopping the server again.
        _server.Dispose();
        _server = null;
        result = null;
        GameServer.Instance.ValidatePurchase(deposit, (r, d) => { result = r; });
        Assert.True(Runner.RunUntil(() => result.HasValue, 10f));
        Assert.Equal(ValidationResult.Error, result.Value);
    }

    [Fact]
    public void ASavesConflictKeepsTheLocalSavesWhenTheServerHasNone()
    {
        StartServerConnection();
        // The resolver is run after the start scene has been loaded, as it is during the game's
        // start.
        LoadScene("GameStart");

        SaveUserData local = new SaveUserData();
        local.progressData.SetCurrency(321, SoftCurrencyType.Coins);
        GlobalStorageController.Instance.LocalStorage.SaveUserProgress(local);
        // This answer has a date but no state, so the server has no saves to offer.
        _server.Answer("state.load", "{\"status\":\"ok\",\"data\":{\"date\":\"1000\"}}");

        ResolveResult? result = null;
        SavesConflictResolver resolver = new SavesConflictResolver();
        resolver.ResolveSaveConflictOnStart(new GameServerAccount("id-1", "token-1", "session-1"), r => result = r);

        Assert.True(Runner.RunUntil(() => result.HasValue, 10f));
        Assert.Equal(ResolveResult.KeepLocalSaves, result.Value);
        Assert.Equal(ResolveStatus.Resolved, resolver.CurrentResolveStatus);
        // The local save written above still holds its 321 coins.
        Assert.Equal(321, GlobalStorageController.Instance.LocalStorage.GetLocalSaves().progressData.Coins);
    }

    [Fact]
    public void ASavesConflictTakesTheServerSavesWhenThereAreNoLocalOnes()
    {
        StartServerConnection();
        LoadScene("GameStart");

        // Both the stored save and the data.json file under the persistent data path are removed,
        // leaving no local saves.
        GlobalStorageController.Instance.LocalStorage.ClearSave();
        File.Delete(Application.persistentDataPath + "/data.json");

        SaveUserData server = new SaveUserData();
        server.progressData.SetCurrency(777, SoftCurrencyType.Coins);
        server.progressData.Update();
        // The server's save is serialized with JsonUtility and embedded as the answer's state
        // object.
        _server.Answer("state.load", "{\"status\":\"ok\",\"data\":{\"date\":\"2000\",\"state\":" + JsonUtility.ToJson(server) + "}}");

        ResolveResult? result = null;
        SavesConflictResolver resolver = new SavesConflictResolver();
        resolver.ResolveSaveConflictOnStart(new GameServerAccount("id-2", "token-2", "session-2"), r => result = r);

        Assert.True(Runner.RunUntil(() => result.HasValue, 10f));
        Assert.Equal(ResolveResult.GetServerSaves, result.Value);
        // The test expects the server's 777 coins to be read back as SavedCoins even after this
        // ClearSave call.
        GlobalStorageController.Instance.LocalStorage.ClearSave();
        Assert.Equal(777, GlobalStorageController.Instance.LocalStorage.GetLocalSaves().progressData.SavedCoins);
    }

    [Fact]
    public void AnalyticsEventsReachDevToDevAndTheGameServerTrack()
    {
        StartServerConnection();

        // The amount, 25, is the last argument. Both checks below look for it.
        Assets.Scripts.Analytics.CommonEventsSender.Reward("coins", "ads", "video", 0, 25);

        // The devtodev events list can be checked at once, while the server's track request has to
        // be waited for.
        Assert.Contains(DevToDev.Analytics.Events, e => e.StartsWith("CustomEvent reward") && e.Contains("amount=25"));
        // LastBody stays null until the listener has received a request for "track".
        Assert.True(Runner.RunUntil(() => _server.LastBody("track") != null, 10f));
        string tracked = _server.LastBody("track");
        Assert.Contains("\"reward\"", tracked);
        Assert.Contains("\"amount\":25", tracked);
    }

    // ---- helpers ----

    private static T MakeGift<T>(string json) where T : WeightedGiftNode
    {
        // CreateInstance gives a default gift, and FromJsonOverwrite then fills only the
        // serialized fields named in the JSON.
        T gift = ScriptableObject.CreateInstance<T>();
        JsonUtility.FromJsonOverwrite(json, gift);
        return gift;
    }

    private static GameController StartGame()
    {
        // The data is replaced with a new SaveUserData, so each test starts from fresh progress
        // rather than any earlier one.
        StorageController storage = StorageController.CreateInstance(false);
        storage.data = new SaveUserData();
        // No save is written while the game waits to re-apply its data, as during its start.
        storage.WaitForReapply = true;
        return GameController.Instance;
    }

    // The game pointed at a new test server, and its connection objects as the scene has them.
    private void StartServerConnection()
    {
        _server = new TestGameServer();
        // The cache is cleared so the game reads GeneralSettings again and picks up the listener's
        // URL instead of the placeholder.
        ResourceManager.ClearCache();
        RegisterSettings(_server.BaseUrl);
        GameObject api = new GameObject("GameServerAPI");
        api.AddComponent<GameServerUpdater>();
        api.AddComponent<GameServerAPI>();
        // GameServer.Instance is read only after the API object and its components exist.
        GameServer server = GameServer.Instance;
    }

    private static void LoadScene(string sceneName)
    {
        // The scene is registered with an empty builder, loaded, and then given one frame to take
        // effect.
        SceneManager.Register(sceneName, () => { });
        SceneManager.LoadScene(sceneName);
        Runner.Frame();
    }

    private static void RegisterSettings(string serverUrl)
    {
        GeneralSettings general = ScriptableObject.CreateInstance<GeneralSettings>();
        // All three entries point to the test server, so whichever one the game reads reaches the
        // listener.
        general.serverBaseUrls = new[] { serverUrl, serverUrl, serverUrl };
        general.environment = GeneralSettings.Environment.Office;
        general.androidVersionCode = "1";
        // Saves are kept unencrypted, which lets the tests write and read them directly.
        general.DontEncryptLocalSaves = true;
        Resources.Register("GeneralSettings", () => general);

        GameSettings game = ScriptableObject.CreateInstance<GameSettings>();
        game.maxHearts = 5;
        game.heartRecoveryTime = 1800;
        Resources.Register("GameSettings", () => game);

        // A currency is restored from a save only when its settings entry has an icon.
        Sprite icon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        CurrencySettings currency = ScriptableObject.CreateInstance<CurrencySettings>();
        currency.availableCurrency.Add(new CurrencySettings.CurrencySettingsItem { type = SoftCurrencyType.Coins, startValue = START_COINS, sprite = icon });
        currency.availableCurrency.Add(new CurrencySettings.CurrencySettingsItem { type = SoftCurrencyType.Stars, startValue = START_STARS, sprite = icon });
        Resources.Register("CurrencySettings", () => currency);

        // A default Match3Settings is registered so that anything loading it finds an instance.
        Resources.Register("Match3Settings", () => ScriptableObject.CreateInstance<Match3Settings>());
    }

    /// <summary>
    /// Answers POST and GET requests to &lt;base&gt;v2/&lt;op&gt; with the text set for the operation
    /// ({"status":"ok"} by default) and keeps the last body received for each.
    /// </summary>
    private sealed class TestGameServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// The lock on _answers guards both dictionaries, because Serve writes _bodies from its own
        /// thread.
        /// </summary>
        private readonly Dictionary<string, string> _answers = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _bodies = new Dictionary<string, string>();
        /// <summary>
        /// The thread is a background thread, so a listener left blocking cannot keep the test
        /// process alive.
        /// </summary>
        private readonly Thread _thread;

        public string BaseUrl { get; private set; }

        public TestGameServer()
        {
            // Binding port 0 lets the system choose a free port, which is then released and reused
            // for the HTTP listener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUrl = "http://127.0.0.1:" + port + "/";
            // An HttpListener prefix must end with a slash, and BaseUrl does.
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public void Answer(string op, string json)
        {
            lock (_answers)
            {
                // An answer stays in force for its operation until it is replaced, and operations
                // without one get the default.
                _answers[op] = json;
            }
        }

        public string LastBody(string op)
        {
            lock (_answers)
            {
                string body;
                return _bodies.TryGetValue(op, out body) ? body : null;
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request arrives. It throws once the listener is
                    // stopped, which ends this thread.
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // For example, "/v2/track.deposit" becomes "v2/track.deposit" and then
                // "track.deposit", which is the key used by Answer and LastBody.
                string op = context.Request.Url.AbsolutePath.Substring(1);
                if (op.StartsWith("v2/"))
                {
                    op = op.Substring(3);
                }
                string answer;
                lock (_answers)
                {
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        // The body is read inside the lock, so LastBody never sees a half-written
                        // entry. A GET request records an empty string.
                        _bodies[op] = reader.ReadToEnd();
                    }
                    if (!_answers.TryGetValue(op, out answer))
                    {
                        answer = "{\"status\":\"ok\"}";
                    }
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                // The content length is set before anything is written to the response stream.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            try
            {
                // Stopping the listener unblocks Serve. Any errors raised while stopping or
                // closing are ignored.
                _listener.Stop();
                _listener.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
