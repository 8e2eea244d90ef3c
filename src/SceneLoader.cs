/*
 * Drives scene changes and the game start flow from one persistent singleton. Load opens the
 * loading screen and waits for its open animation, then runs LoadSceneAsync, which either unloads
 * the additive Match3Scene or loads a scene with activation held back, and raises OnSceneChanged.
 * StartGame races a server login against a delayed ForceLogin. When LoadInitialBundles completes,
 * CityMajor loads once the splash flag is cleared. Scene progress is kept in a static field so
 * screens can poll it without a reference.
 */
using System;
using System.Collections;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoSingleton<SceneLoader>
{
	public event Action<string, string> OnSceneChanged;
	public string LastSceneName = "GameStart";
	public string CurrentSceneName = string.Empty;
	public Camera uiCamera;
	public GameObject match3Background;
	/// <summary>
	/// True while a Load waits for the loading screen animation; any other Load call made during
	/// that time is dropped, not queued.
	/// </summary>
	private bool _loadingQueue = false;
	private static float _asyncProgress = 0;
	/// <summary>
	/// _waitServer is true from StartGame until the first of OnLogin, ForceLogin or StopWatchLogin
	/// runs. _forceLogin records that the timeout path won, and nothing here clears it again.
	/// </summary>
	private bool _waitServer = false;
	private bool _forceLogin = false;
	private const float START_BUTTON_OFFSET = 100;

	private InitialBundlesLoader _initialBundlesLoader = new InitialBundlesLoader();

	[HideInInspector]
	public bool splashScene = true;

	public bool SplashScene()
	{
		return splashScene;
	}

	/// <summary>
	/// DontDestroyOnLoad keeps this object across scene loads, so the activeSceneChanged and
	/// OnFbLogin subscriptions made here last for the whole session.
	/// </summary>
	protected override void Init()
	{
		SceneManager.activeSceneChanged += SceneManagerOnActiveSceneChanged;
		DontDestroyOnLoad(gameObject);
		FacebookActions.InitFbSdk();
		FacebookActions.OnFbLogin += FbAlreadyLoginCallBack;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		AndroidUtils.RequestAdvertisingIdAsync();
	}

	public GameObject ResetButton
	{
		get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").ResetButton; }
	}

	public GameObject CheatButton
	{
		get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").CheatButton; }
	}

	public GameObject StartButton
	{
		get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").StartButton; }
	}

	public GameObject FacebookButton
	{
		get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").FacebookButton; }
	}

	public GameObject GameName
	{
		get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").GameName; }
	}

	public GameObject Loading
	{
		get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").Loading; }
	}

	private void FbAlreadyLoginCallBack(bool success)
	{
		if (success)
		{
			HideFacebookButton();
		}
	}

	private void SceneManagerOnActiveSceneChanged(Scene arg0, Scene scene)
	{
		WebGLUtils.AppFocus();

		// Leaving the start scene unloads it explicitly; when Match3Scene becomes active, the
		// loading screen is closed.
		if ("GameStart".Equals(arg0.name))
		{
			//for speedUp loading
			SceneManager.UnloadSceneAsync("GameStart");
		}

		if ("Match3Scene".Equals(scene.name))
		{
			UIMainController.Instance.GetWindow("SceneLoadingScreen").CloseWindow();
		}
	}

	private void Load(string name, LoadSceneMode mode = LoadSceneMode.Single)
	{
		if (_loadingQueue)
		{
			return;
		}

		_asyncProgress = 0;
		_loadingQueue = true;
		LastSceneName = CurrentSceneName;
		CurrentSceneName = name;

		if (LastSceneName == "Match3Scene")
		{
			StorageController.Instance.WaitForReapply = true;
		}

		if (UIMainController.HasInstance())
		{
			var sceneLoadingScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
			if (sceneLoadingScreen != null)
			{
				sceneLoadingScreen.OpenWindow();

				// The progress bar stays visible only on the first transition out of GameStart;
				// AfterLoadScene turns it back on for Match3Scene.
				if (LastSceneName != "GameStart")
				{
					sceneLoadingScreen.progress.SetActive(false);
				}

				StartCoroutine(LoadAfterAnimation(name, () => !sceneLoadingScreen.IsWindowCompletelyOpen(), mode));
				return;
			}
		}

		// Without a UIMainController or a loading screen, the scene loads synchronously and the
		// queue guard is released at once.
		_loadingQueue = false;
		SceneManager.LoadScene(name, mode);
	}

	IEnumerator LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single, Func<bool> waitWhile = null)
	{
		if (waitWhile != null)
		{
			yield return new WaitWhile(waitWhile);
		}

		// Match3Scene is loaded additively, so returning from it only unloads it and reveals the
		// scene underneath; the requested name is not loaded in this branch.
		if (LastSceneName == "Match3Scene")
		{
			yield return SceneManager.UnloadSceneAsync("Match3Scene");
			EventHelper.SafeCall(OnSceneChanged, LastSceneName, CurrentSceneName);
			_asyncProgress = 1;
			yield break;
		}

		_asyncProgress = 0;
		var _async = SceneManager.LoadSceneAsync(name, mode);
		_async.allowSceneActivation = false;
		// With allowSceneActivation off, Unity holds async progress at 0.9 until activation is
		// allowed, so this loop waits for that point and reports the partial value meanwhile.
		while (!Mathf.Approximately(_async.progress, 0.9f))
		{
			_asyncProgress = _async.progress;
			yield return null;
		}

		_asyncProgress = 1;
		_async.allowSceneActivation = true;
		while (!_async.isDone)
		{
			yield return null;
		}

		EventHelper.SafeCall(OnSceneChanged, LastSceneName, CurrentSceneName);
	}

	public void LoadGarden()
	{
		Load("CityMajor");
	}

	public void LoadMatch3()
	{
		// Starting Match3 while already in Match3Scene reloads it instead of stacking a second
		// additive copy.
		if (CurrentSceneName == "Match3Scene")
		{
			ReloadMatch3Scene();
		}
		else
		{
			Load("Match3Scene", LoadSceneMode.Additive);
		}
	}
	
	public void ReloadMatch3Scene()
	{
        StartCoroutine(ReloadMatch3SceneRoutine());
    }
	
	private IEnumerator ReloadMatch3SceneRoutine()
	{
        UISceneLoadingScreen sceneLoadingScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
        sceneLoadingScreen.OpenWindow();
        sceneLoadingScreen.progress.SetActive(false);
		
        _asyncProgress = 0;
        while (!sceneLoadingScreen.IsWindowCompletelyOpen())
        {
            yield return null;
        }
		
        // Windows are hidden only once the loading screen fully covers the view; the old instance
        // is then unloaded before the new one loads additively.
        UIMainController.Instance.HideAllWindowImmediately();
        yield return SceneManager.UnloadSceneAsync("Match3Scene");
		
        yield return StartCoroutine(LoadSceneAsync("Match3Scene", LoadSceneMode.Additive));
		
        sceneLoadingScreen.CloseWindow();
        sceneLoadingScreen.progress.SetActive(true);
	}

	/// <summary>
	/// With no hearts, shows the HUD and the more-lives popup. An accepted popup retries the start
	/// only while the GameUI window still exists, and that retry passes fromMatch3 as false.
	/// </summary>
	public void TryStartMatch3(bool fromMatch3 = false)
	{
		if (MonoSingleton<GameController>.Instance.GetHearts() > 0)
		{
			StorageController.Instance.SaveAll(fromMatch3);
			if (FadeManager.Instance != null)
				FadeManager.Instance.Fade(true, 0.6f);
			LoadMatch3();
		}
		else
		{
			var window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			if (window != null)
				window.ShowHUD();

			var w = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
			w.OpenPopup((result) =>
			{
				if (UIMainController.Instance.HasWindow("GameUI"))
				{
					if (result.CallbackType == PopupCallbackType.Accepted)
						TryStartMatch3();
				}
			});
		}
	}

	public void StartFacebook()
	{
		// Removing the handler before adding it stops repeated StartFacebook calls from
		// subscribing it twice.
		FacebookActions.OnFbLogin -= FbLoginCallBack;
		FacebookActions.OnFbLogin += FbLoginCallBack;
		FacebookActions.LoginToFbWithInternetChecking(FacebookActions.FbLoginRewardedType.None);
	}

	public void FbLoginCallBack(bool succes)
	{
		if (succes)
		{
			StartGame(true);
		}
	}

	public void StartGame()
	{
		StartGame(false);
	}
	
	private void StartGame(bool fbLoginRequired)
	{
		Debug.Log("StartGame");
		if (fbLoginRequired && !FacebookActions.IsFacebookLoggedIn())
		{
			Debug.Log("Problem with FB Login");
			return;
		}
		// Starts a race: ForceLogin is scheduled with a delay of 5, and whichever of OnLogin or
		// ForceLogin runs first while _waitServer is set enters the game. StopWatchLogin clears
		// the flag, which turns the scheduled ForceLogin into a no-op.
		_waitServer = true;

		InvokeHelper.Invoke(ForceLogin, 5);
		GameServer.Instance.TryLogin(OnLogin, StopWatchLogin);
	}

	public void OnLogin()
	{
		// Ignored once ForceLogin has entered the game, so EnterGame and ForceEnterGame are never
		// both called.
		if (_forceLogin)
		{
			return;
		}
		Debug.Log("OnLogin");
		_waitServer = false;
		FacebookActions.OnFbLogin -= FbAlreadyLoginCallBack;
		FacebookActions.OnFbLogin -= FbLoginCallBack;
		if (FacebookActions.IsFacebookLoggedIn())
		{
			FacebookActions.FacebookGetFriendsList();
		}
		Server.Instance.EnterGame();
	}

	public void ForceLogin()
	{
		if (!_waitServer)
		{
			return;
		}
		Debug.Log("OnForceLogin");
		_waitServer = false;
		_forceLogin = true;
		FacebookActions.OnFbLogin -= FbAlreadyLoginCallBack;
		FacebookActions.OnFbLogin -= FbLoginCallBack;
		if (FacebookActions.IsFacebookLoggedIn())
		{
			FacebookActions.FacebookGetFriendsList();
		}
		Server.Instance.ForceEnterGame();
	}

	protected void StopWatchLogin()
	{
		_waitServer = false;
	}

	

	public void LoadInitialBundles()
	{
		_initialBundlesLoader.LoadInitialBundles(OnInitialAssetsStartLoadCallback, OnInitialAssetsLoadCallback);
	}

	public float GetBundlesLoadingProgressValue()
	{
		return _initialBundlesLoader.GetProgressValue();
	}

	public int GetBundlesTotalSize()
	{
		return _initialBundlesLoader.GetBundlesTotalSize();
	}

	public static float GetSceneLoadingProgressValue()
	{
		return _asyncProgress;
	}

	public void ContinueStartGame()
	{
		// Sets the current scene directly instead of going through Load and passes SplashScene as
		// the wait condition, so CityMajor starts loading only after HideSplashScreen clears the
		// flag.
		CurrentSceneName = "CityMajor";
		StartCoroutine(LoadSceneAsync("CityMajor", LoadSceneMode.Single, SplashScene));
	}

	private void OnInitialAssetsStartLoadCallback()
	{
		var w = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
		w.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Resources);
	}

	private void OnInitialAssetsLoadCallback(bool result)
	{
		if (result)
		{
			var w = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
			w.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);

			// An initial local save made while offline is discarded and login is tried again; the
			// start then continues only through TryLogin's success callback. A false result does
			// nothing here.
			if (GlobalStorageController.Instance.LocalStorage.isInitialSave && !GameServer.Instance.IsOnline())
			{
				GlobalStorageController.Instance.LocalStorage.ClearSave();
				GameServer.Instance.TryLogin(ContinueStartGame, null);
			}
			else
			{
				ContinueStartGame();
			}
		}
	}

	private void HideButtons()
	{
	}

	public void HideFacebookButton()
	{
	}

	public void ShowFacebookButton()
	{
		
	}

	private IEnumerator LoadAfterAnimation(string name, Func<bool> isAnimationPlaying, LoadSceneMode mode = LoadSceneMode.Single)
	{
		while (isAnimationPlaying())
		{
			yield return null;
		}
		UIMainController.Instance.HideAllWindowImmediately();
		// The guard is released once the screen is fully open, so new Load calls are accepted
		// while this scene is still loading.
		_loadingQueue = false;
		InvokeHelper.Invoke(() => AfterLoadScene(), LoadSceneAsync(name, mode));
	}

	private void AfterLoadScene()
	{
		if (CurrentSceneName == "Match3Scene")
		{
			var w = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
			if (w != null)
			{
				w.progress.SetActive(true);
				w.CloseWindow();
			}
		}
	}

	public void ShowLoadingScreen()
	{
		// Opens the loading screen and shows it fully right away, then picks a random hint.
		UISceneLoadingScreen w = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
		if (w != null)
		{
			w.OpenWindow();
			w.ShowWindowImmediately();
			w.ShowRandomHintText();
		}
	}

    public void HideSplashScreen()
    {
        splashScene = false;
    }
     public void ShowSplashScreen()
    {
        splashScene = true;
    }
}
