/*
 * Starts Google Play Games and signs the player in. A successful sign-in is remembered in
 * PlayerPrefs, so later automatic attempts only run for players who connected before. A manual
 * attempt ignores that flag.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public static class GplayServices
{
    private const string CONNECTED_TO_GP_SAVE_KEY = "IsConnectedToGp";


    public static bool Connected
    {
        get { return Social.Active.localUser.authenticated; }
    }
    

    public static void InitAndConnect(bool isManually = false, System.Action callBack = null)
    {
        if (Connected)
        {
            return;
        }

        bool tmp;
        // Any stored text that bool.TryParse cannot read as true leaves tmp false. Automatic
        // sign-in then stays off until a manual one succeeds.
        string connected = PlayerPrefs.GetString(CONNECTED_TO_GP_SAVE_KEY);
        bool.TryParse(connected, out tmp);

        if (!tmp && !isManually)
        {
            return;
        }

        try
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
            // Only a successful sign-in writes the flag. A failure leaves the stored value as it
            // was.
            PlayGamesPlatform.Instance.localUser.Authenticate((success) =>
            {
                if (success)
                {
                    OnPlayerConnected();
                }
            });
        }
        catch (System.Exception)
        {
        }

        // The callback runs right after sign-in is started, not when it completes. It also runs if
        // setup threw, but not after either early return above.
        if (callBack != null)
        {
            callBack();
        }
    }

    private static void OnPlayerDisconnected()
    {
        Debug.Log("connection to gps failed");
        PlayerPrefs.SetString(CONNECTED_TO_GP_SAVE_KEY, "false");
    }

    private static void OnPlayerConnected()
    {
        Debug.Log("connection to gps succes");
        PlayerPrefs.SetString(CONNECTED_TO_GP_SAVE_KEY, "true");
    }

    /// <summary>
    /// Signs out without clearing the stored flag.
    /// </summary>
    public static void Disconnect()
    {
        PlayGamesPlatform.Instance.SignOut();
    }
}
