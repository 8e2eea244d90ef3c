// The outside libraries through the game's own code that uses them: the save file LocalStorage writes with
// StringCipher (read back after a restart, and a tampered file), the store's product list IapController reads
// with SimpleJSON, a purchase the billing stand-in declines reaching MobileStorePaymentSystem's failure path,
// and a Facebook sign-in the player cancels.
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Core;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Sharing the Engine collection makes xUnit run these tests one after another with the other
/// classes of that collection, never in parallel, since they all reach the same singletons such as
/// IapController.Instance and GameController.Instance and the same Runner.
/// </summary>
[Collection("Engine")]
public class LibraryTests : IDisposable
{
    // The build's content (the store's product list and language files of src/Resources) and a server stand-in of its own.
    private readonly GameContent _content = GameContent.OfBuild();

    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so every test gets its
    /// own content and server, released when it ends.
    /// </summary>
    public void Dispose()
    {
        _content.Dispose();
    }

    [Fact]
    public void ASaveIsWrittenEncryptedAndReadBackAfterARestart()
    {
        LocalStorage storage = new LocalStorage();
        SaveUserData save = new SaveUserData();
        save.progressData.AllCompletedM3Levels = 17;
        // The progress is saved before the last save date is set, yet the read-back below still
        // carries 1234, so SetLastSaveDate must reach the same file on its own.
        storage.SaveUserProgress(save);
        storage.SetLastSaveDate(1234L);

        string file = File.ReadAllText(Path.Combine(_content.Data, StorageController.SAVE_FILENAME));
        // The field name is missing from the raw text, so the file is not written as readable
        // text.
        Assert.DoesNotContain("AllCompletedM3Levels", file);

        // Resetting the runner between writing and reading plays the restart; a fresh LocalStorage
        // then has only the file to read the 17 and the 1234 from.
        Runner.Reset();
        SaveUserData read = new LocalStorage().GetLocalSaves();
        Assert.Equal(17, read.progressData.AllCompletedM3Levels);
        Assert.Equal(1234L, read.progressData.LastSaveDate);
    }

    [Fact]
    public void ATamperedSaveFileReadsAsNoSave()
    {
        new LocalStorage().SaveUserProgress(new SaveUserData());
        string path = Path.Combine(_content.Data, StorageController.SAVE_FILENAME);
        char[] text = File.ReadAllText(path).ToCharArray();
        // The middle character always changes: 'A' becomes 'B' and anything else becomes 'A'. A
        // text of 10 characters gets index 5 changed.
        int middle = text.Length / 2;
        text[middle] = text[middle] == 'A' ? 'B' : 'A';
        File.WriteAllText(path, new string(text));

        // A file that no longer reads back gives null, the same answer as no save at all, rather
        // than an exception or half-read data.
        Assert.Null(new LocalStorage().GetLocalSaves());
    }

    [Fact]
    public void TheBankProductsAreReadFromTheStoreData()
    {
        // The list keeps the order of the store data, and the keys below are checked in that
        // order.
        List<IAPProduct> products = IapController.Instance.GetAvaliableProducts();

        Assert.Equal(new[] { "coins_100", "coins_550", "starter_pack" }, products.ConvertAll(p => p.Key));
        IAPMobileProduct coins = (IAPMobileProduct)products[0];
        Assert.Equal("com.example.game.coins_100", coins.GPKey);
        Assert.Equal(UnityEngine.Purchasing.ProductType.Consumable, coins.ProductType);
        Assert.Equal(0.99f, coins.PriceUSD);
        // coins_100 yields 100 coins in total, while starter_pack yields 300 and carries a booster
        // and unlimited lives at reward indexes 1 and 2.
        Assert.Equal(100, coins.GetTotalCoinsValue());

        IAPMobileProduct starter = (IAPMobileProduct)IapController.Instance.ProductsStorage.GetItemByProductKey("starter_pack");
        // The lookup by key hands back the very object in the list, not a second one read from the
        // data.
        Assert.Same(products[2], starter);
        Assert.Equal(300, starter.GetTotalCoinsValue());
        Assert.IsType<BoosterReward>(starter.RewardsList.Rewards[1]);
        Assert.IsType<UnlimitedLivesReward>(starter.RewardsList.Rewards[2]);
    }

    [Fact]
    public void ADeclinedPurchaseClosesTheWaitScreenAndGivesNothing()
    {
        // The storage's save data is replaced on 81, and the purchase must leave its coins and
        // deposit history as they are.
        StorageController storage = StorageController.CreateInstance(false);
        storage.data = new SaveUserData();
        storage.WaitForReapply = true;
        GameController game = GameController.Instance;
        // The garden itself is not played here: only the controller's state is used.
        game.enabled = false;
        AssetBundlesLoader.Instance.AddBundleParams(new BundleParams { name = "uibundle", version = 1 });
        game.SpecialOffers = new SpecialOffersController();
        GameObject api = new GameObject("GameServerAPI");
        // The updater stays off until the game server starts it, as on the scene's server object.
        api.AddComponent<GameServerUpdater>().enabled = false;
        api.AddComponent<GameServerAPI>();
        // The windows become inactive children of UIRoot first, and UIMainController is added
        // after them, so the controller comes up with its windows already under it.
        GameObject root = new GameObject("UIRoot");
        UIPopupWindow waitScreen = AddClosedWindow<UIPopupWindow>(root, "WaitBackground");
        UILostConnectionPopup lostConnection = AddClosedWindow<UILostConnectionPopup>(root, "LostConnection");
        lostConnection.titleTextElement = new GameObject("Title").AddComponent<TextMeshProUGUI>();
        lostConnection.buttonTextElement = new GameObject("Button").AddComponent<TextMeshProUGUI>();
        root.AddComponent<UIMainController>();

        IapController iap = IapController.Instance;
        iap.InitializePaymentSystem();
        // Waits at most 2 seconds of game time for the payment system. A false here fails before
        // any purchase is tried.
        Assert.True(Runner.RunUntil(() => iap.IsInitialized(), 2f));
        IAPProduct product = iap.GetAvaliableProducts()[0];
        Assert.True(product.IsProductInitialized());
        // Coins before the purchase, for the comparison after the decline.
        int coins = storage.Progress.Coins;

        iap.BuyProductID(product);
        // The wait screen is already open when BuyProductID returns, before the decline arrives.
        Assert.True(waitScreen.IsWindowVisible());
        // Half a second lets the billing answer with its decline and the failure path run.
        Runner.Run(0.5f);

        Assert.False(waitScreen.IsWindowVisible());
        // The decline closes the wait screen and opens the lost-connection popup with an OK
        // button. No coins are added and no deposit is recorded.
        Assert.True(lostConnection.IsWindowVisible());
        Assert.Equal("OK", lostConnection.buttonTextElement.text);
        Assert.Equal(coins, storage.Progress.Coins);
        Assert.Equal(0, storage.IAPHistory.GetDepositsCount());
    }

    [Fact]
    public void AFacebookSignInThePlayerCancelsAnswersNotLoggedInAndClosesItsBackground()
    {
        GameObject root = new GameObject("UIRoot");
        UIFacebookBackGround background = AddClosedWindow<UIFacebookBackGround>(root, "BackForFb");
        root.AddComponent<UIMainController>();
        FacebookActions.InitFbSdk();
        List<bool> answers = new List<bool>();
        // Each answer to OnFbLogin is added to the list, so a second answer would appear as a
        // second element in the check on 132.
        FacebookActions.OnFbLogin += answers.Add;

        FacebookActions.LoginToFbWithInternetChecking();
        Assert.True(background.IsWindowVisible());
        // Cancels the login dialog that the sign-in opened, as the player would.
        UnityEngine.Object.FindObjectOfType<Facebook.Unity.FacebookLoginDialog>().Cancel();

        Assert.True(Runner.RunUntil(() => answers.Count > 0, 2f));
        Assert.Equal(new[] { false }, answers);
        Assert.False(FacebookActions.IsFacebookLoggedIn());
        // A cancel also marks the login as ignored by the player, on top of the false answer.
        Assert.True(FacebookActions.UserIgnoredFBLogin);
        Assert.False(background.IsWindowVisible());
    }

    // ---- helpers ----

    private static T AddClosedWindow<T>(GameObject root, string windowName) where T : UIBaseWindow
    {
        GameObject go = new GameObject(windowName);
        // The window's object is inactive before its component is added, so Unity holds back the
        // component's Awake until the window is activated. SetParent with false keeps the new
        // object's local position and scale under the root.
        go.SetActive(false);
        go.transform.SetParent(root.transform, false);
        return go.AddComponent<T>();
    }
}
