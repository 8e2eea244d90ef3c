/*
 * The UI root: keeps every window by its nameId, loads missing ones and tracks which are open. On
 * Init it registers the windows already placed under windowsRoot. GetWindow returns the registered
 * window of a name, or loads the prefab Resources/UI/Windows/<name> under windowsRoot, registers it
 * and leaves it closed. Windows report their opening and closing here, so the last opened window
 * still open is the top one: Escape (the Android back button) goes to it, OpenWindowInQueue waits
 * for it to close, and HideAllWindowImmediately keeps it (the loading screen that covers the
 * others while a scene loads). With no open window Escape shows the quit game popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMainController : MonoSingleton<UIMainController>
{
	private const string WindowsResourcesPath = "UI/Windows/";

	public Transform windowsRoot;

	public Transform poolContainer;

	private readonly Dictionary<string, UIBaseWindow> _windows = new Dictionary<string, UIBaseWindow>();

	private readonly List<UIBaseWindow> _openedWindows = new List<UIBaseWindow>();

	private readonly Queue<UIBaseWindow> _windowsQueue = new Queue<UIBaseWindow>();

	/// <summary>
	/// The window the queue waits for; the next queued window opens when it closes.
	/// </summary>
	private UIBaseWindow _queueBlocker;

	public new static bool HasInstance()
	{
		return MonoSingleton<UIMainController>.HasInstance;
	}

	protected override void Init()
	{
		base.Init();
		if (transform.parent == null)
		{
			DontDestroyOnLoad(gameObject);
		}

		if (windowsRoot == null)
		{
			windowsRoot = transform;
		}

		if (poolContainer == null)
		{
			poolContainer = new GameObject("PoolContainer").transform;
			poolContainer.SetParent(transform, false);
		}

		foreach (UIBaseWindow window in windowsRoot.GetComponentsInChildren<UIBaseWindow>(true))
		{
			AddWindow(window);
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CloseAllWindowByEscape();
		}
	}

	public bool HasWindow(string windowName)
	{
		UIBaseWindow window;
		return !string.IsNullOrEmpty(windowName) && _windows.TryGetValue(windowName, out window) && window != null;
	}

	public UIBaseWindow GetWindow(string windowName)
	{
		return GetWindow<UIBaseWindow>(windowName);
	}

	/// <summary>
	/// The registered window of that name, loaded from its prefab if needed; null (with an error)
	/// when there is no such window or it is not a T.
	/// </summary>
	public T GetWindow<T>(string windowName) where T : UIBaseWindow
	{
		if (string.IsNullOrEmpty(windowName))
		{
			return null;
		}

		UIBaseWindow window;
		if (!_windows.TryGetValue(windowName, out window) || window == null)
		{
			_windows.Remove(windowName);
			window = LoadWindowByName(windowName);
		}

		if (window == null)
		{
			Debug.LogError("Window not found: " + windowName);
			return null;
		}

		T typedWindow = window as T;
		if (typedWindow == null)
		{
			Debug.LogError("Window " + windowName + " is a " + window.GetType().Name + ", not a " + typeof(T).Name);
		}

		return typedWindow;
	}

	/// <summary>
	/// Registers the window under its nameId (its object name when the id is empty); a window
	/// registered earlier under the same name is replaced.
	/// </summary>
	public void AddWindow(UIBaseWindow window)
	{
		if (window == null)
		{
			return;
		}

		if (string.IsNullOrEmpty(window.nameId))
		{
			window.nameId = window.name;
		}

		_windows[window.nameId] = window;
	}

	public void RemoveWindow(UIBaseWindow window)
	{
		if (window == null)
		{
			return;
		}

		UIBaseWindow registered;
		if (_windows.TryGetValue(window.nameId, out registered) && registered == window)
		{
			_windows.Remove(window.nameId);
		}

		_openedWindows.Remove(window);
	}

	/// <summary>
	/// Instantiates the window prefab under windowsRoot and registers it. With isShown the window
	/// stays as the prefab made it (a screen saved active, such as a scene's HUD, is shown at once
	/// without being opened); otherwise it starts closed, waiting for OpenWindow.
	/// </summary>
	public UIBaseWindow LoadWindowByPrefab(UIBaseWindow windowPrefab, bool isShown)
	{
		if (windowPrefab == null)
		{
			return null;
		}

		UIBaseWindow window = Instantiate(windowPrefab, windowsRoot, false);
		window.nameId = string.IsNullOrEmpty(windowPrefab.nameId) ? windowPrefab.name : windowPrefab.nameId;
		window.name = window.nameId;
		AddWindow(window);
		if (!isShown)
		{
			window.HideWindowImmediately();
		}

		return window;
	}

	/// <summary>
	/// Closes every open window but a garden tutorial (UIGameFUEWindow): its steps open the journal
	/// through here and go on over it, and close it themselves.
	/// </summary>
	public void CloseAllWindow()
	{
		foreach (UIBaseWindow window in GetOpenedWindowsFromTop())
		{
			if (window.IsWindowVisible() && !(window is UIGameFUEWindow))
			{
				window.CloseWindow();
			}
		}
	}

	/// <summary>
	/// Escape goes to the top open window, which decides what it means (by default it closes);
	/// a window that prevents escape, or is still opening (the loading screen a scene load waits
	/// for), keeps it. With no open window the quit game popup opens.
	/// </summary>
	public void CloseAllWindowByEscape()
	{
		foreach (UIBaseWindow window in GetOpenedWindowsFromTop())
		{
			if (!window.IsWindowVisible())
			{
				continue;
			}

			if (!window.IsEscapePrevented && window.IsWindowCompletelyOpen())
			{
				window.TryCloseWindowByEscapeButton();
			}
			return;
		}

		ShowQuitGameWindow();
	}

	/// <summary>
	/// Hides every visible registered window but the top open one at once.
	/// </summary>
	public void HideAllWindowImmediately()
	{
		UIBaseWindow topWindow = GetTopOpenedWindow(null);
		foreach (UIBaseWindow window in new List<UIBaseWindow>(_windows.Values))
		{
			if (window != null && window != topWindow && window.IsWindowVisible())
			{
				window.HideWindowImmediately();
			}
		}
	}

	public void ShowQuitGameWindow()
	{
		UIQuitGamePopup quitGamePopup = GetWindow<UIQuitGamePopup>(UIConstants.POPUP_QUIT_GAME);
		if (quitGamePopup != null && !quitGamePopup.IsWindowVisible())
		{
			quitGamePopup.OpenPopup(delegate
			{
			});
		}
	}

	/// <summary>
	/// In the match-3 scene the canvas is drawn by the UI camera, over the field.
	/// </summary>
	public void SetUICameraForMatch3()
	{
		Canvas canvas = GetComponent<Canvas>();
		if (canvas == null)
		{
			return;
		}

		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		if (MonoSingleton<SceneLoader>.HasInstance)
		{
			canvas.worldCamera = MonoSingleton<SceneLoader>.Instance.uiCamera;
		}
	}

	/// <summary>
	/// In the garden the canvas is an overlay over the city camera.
	/// </summary>
	public void SetUICameraForGarden()
	{
		Canvas canvas = GetComponent<Canvas>();
		if (canvas == null)
		{
			return;
		}

		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
	}

	internal void OpenWindowInQueue(UIBaseWindow window)
	{
		if (_windowsQueue.Contains(window) || window.IsWindowVisible())
		{
			return;
		}

		if (_queueBlocker == null || !_queueBlocker.IsWindowVisible())
		{
			_queueBlocker = GetTopOpenedWindow(window);
		}

		if (_queueBlocker == null)
		{
			_queueBlocker = window;
			window.OpenWindow();
			return;
		}

		_windowsQueue.Enqueue(window);
	}

	/// <summary>
	/// Called by a window that starts opening: it becomes the top open window.
	/// </summary>
	internal void OnWindowOpened(UIBaseWindow window)
	{
		_openedWindows.Remove(window);
		_openedWindows.Add(window);
	}

	/// <summary>
	/// Called by a window that starts closing; when it is the one the queue waits for, the next
	/// queued window opens after UIConstants.QUEUE_OPEN_DELAY seconds.
	/// </summary>
	internal void OnWindowClosed(UIBaseWindow window)
	{
		_openedWindows.Remove(window);
		if (window == _queueBlocker)
		{
			_queueBlocker = null;
			if (_windowsQueue.Count > 0)
			{
				StartCoroutine(OpenNextQueuedWindow());
			}
		}
	}

	private IEnumerator OpenNextQueuedWindow()
	{
		yield return new WaitForSeconds(UIConstants.QUEUE_OPEN_DELAY);
		while (_windowsQueue.Count > 0 && _queueBlocker == null)
		{
			UIBaseWindow window = _windowsQueue.Dequeue();
			if (window != null)
			{
				_queueBlocker = window;
				window.OpenWindow();
			}
		}
	}

	private UIBaseWindow GetTopOpenedWindow(UIBaseWindow except)
	{
		foreach (UIBaseWindow window in GetOpenedWindowsFromTop())
		{
			if (window != except && window.IsWindowVisible())
			{
				return window;
			}
		}

		return null;
	}

	private List<UIBaseWindow> GetOpenedWindowsFromTop()
	{
		_openedWindows.RemoveAll(x => x == null);
		List<UIBaseWindow> windows = new List<UIBaseWindow>(_openedWindows);
		windows.Reverse();
		return windows;
	}

	private UIBaseWindow LoadWindowByName(string windowName)
	{
		GameObject prefab = Resources.Load<GameObject>(WindowsResourcesPath + windowName);
		if (prefab == null)
		{
			return null;
		}

		UIBaseWindow windowPrefab = prefab.GetComponent<UIBaseWindow>();
		if (windowPrefab == null)
		{
			return null;
		}

		UIBaseWindow window = LoadWindowByPrefab(windowPrefab, false);
		if (window.nameId != windowName)
		{
			_windows[windowName] = window;
		}

		return window;
	}
}
