/*
 * Base of every screen and popup. A window is found by its nameId through UIMainController and is
 * shown with OpenWindow and hidden with CloseWindow. CreateWindow runs once, before the first open
 * (or on Start for a window that is shown from the beginning). Opening activates the GameObject,
 * puts it on top of its siblings and plays the UIBaseWindowAnimation found on the same object;
 * closing plays the close animation and deactivates the object when it ends. Without an animation
 * a close ends at once, and an open ends at the end of the next frame.
 *
 * CurrentState is NONE while the window is changing (and before anything happened), Open once it
 * is completely open and Closed once it is completely closed; every change goes through the
 * virtual SwitchState.
 *
 * A window nested under another window is its child: SwitchWindow asks the parent to show that
 * child and hide the others; a window without a parent closes itself (a screen shown from the start
 * stays) and opens the named one.
 * OpenWindowInQueue waits for the window on top to close before opening. Escape reaches the top
 * window through TryCloseWindowByEscapeButton unless PreventWindowEscape is set. An action set with
 * SetActionOnClose runs once when the window has completely closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIBaseWindow : MonoBehaviour
{
	public enum WindowState
	{
		NONE,
		Open,
		Closed
	}

	private enum Phase
	{
		None,
		Opening,
		Opened,
		Closing,
		Hidden
	}

	public string nameId;

	[NonSerialized]
	private WindowState _currentState = WindowState.NONE;

	[NonSerialized]
	private Phase _phase = Phase.None;

	[NonSerialized]
	private bool _isCreated;

	[NonSerialized]
	private bool _isEscapePrevented;

	[NonSerialized]
	private Coroutine _transitionCoroutine;

	[NonSerialized]
	private bool _isAnimationSearched;

	[NonSerialized]
	private UIBaseWindowAnimation _windowAnimation;

	[NonSerialized]
	private Action _actionOnClose;

	public WindowState CurrentState
	{
		get { return _currentState; }
	}

	/// <summary>
	/// The nearest window above this one in the hierarchy, or null for a top-level window.
	/// </summary>
	public UIBaseWindow ParentWindow
	{
		get
		{
			for (Transform parent = transform.parent; parent != null; parent = parent.parent)
			{
				UIBaseWindow window = parent.GetComponent<UIBaseWindow>();
				if (window != null)
				{
					return window;
				}
			}

			return null;
		}
	}

	public bool IsEscapePrevented
	{
		get { return _isEscapePrevented; }
	}

	private UIBaseWindowAnimation WindowAnimation
	{
		get
		{
			if (!_isAnimationSearched)
			{
				_isAnimationSearched = true;
				_windowAnimation = GetComponent<UIBaseWindowAnimation>();
			}

			return _windowAnimation;
		}
	}

	/// <summary>
	/// A window that never went through OpenWindow or CloseWindow counts as shown while its
	/// GameObject is active.
	/// </summary>
	private Phase CurrentPhase
	{
		get
		{
			if (_phase == Phase.None)
			{
				return gameObject.activeSelf ? Phase.Opened : Phase.Hidden;
			}

			return _phase;
		}
	}

	protected virtual void Awake()
	{
		if (string.IsNullOrEmpty(nameId))
		{
			nameId = name;
		}
	}

	protected virtual void Start()
	{
		if (IsWindowVisible())
		{
			EnsureCreated();
		}
	}

	protected virtual void OnEnable()
	{
		// Activated from outside (not by ShowWindow): the window is shown as it is.
		if (_phase == Phase.Hidden)
		{
			_phase = Phase.None;
		}
	}

	protected virtual void OnDisable()
	{
		// A transition cut short by deactivation (its coroutine dies with it) is settled here.
		if (_phase == Phase.Closing)
		{
			_transitionCoroutine = null;
			CompleteClose(false);
		}
		else if (_phase == Phase.Opening)
		{
			_transitionCoroutine = null;
			_phase = Phase.Opened;
			SwitchState(WindowState.Open);
		}
	}

	protected virtual void Update()
	{
	}

	/// <summary>
	/// Runs once, before the window is first shown.
	/// </summary>
	protected virtual void CreateWindow()
	{
	}

	public virtual void SwitchState(WindowState state)
	{
		_currentState = state;
	}

	public virtual void OpenWindow()
	{
		ShowWindow(UIAnimationMode.Default);
	}

	public virtual void OpenWindow(object paramsData)
	{
		OpenWindow();
	}

	public virtual void CloseWindow()
	{
		HideWindow(UIAnimationMode.Default);
	}

	public void ShowWindowImmediately()
	{
		ShowWindow(UIAnimationMode.Immediate);
	}

	public void HideWindowImmediately()
	{
		HideWindow(UIAnimationMode.Immediate);
	}

	/// <summary>
	/// Default behaviour of the Escape (Android back) button for this window: close it.
	/// </summary>
	public virtual void TryCloseWindowByEscapeButton()
	{
		CloseWindow();
	}

	/// <summary>
	/// The action runs once, when the window has completely closed.
	/// </summary>
	public void SetActionOnClose(Action action)
	{
		_actionOnClose = action;
	}

	public void PreventWindowEscape(bool prevent)
	{
		_isEscapePrevented = prevent;
	}

	/// <summary>
	/// Shown or opening.
	/// </summary>
	public bool IsWindowVisible()
	{
		Phase phase = CurrentPhase;
		return gameObject.activeInHierarchy && (phase == Phase.Opening || phase == Phase.Opened);
	}

	public bool IsWindowCompletelyOpen()
	{
		return gameObject.activeInHierarchy && CurrentPhase == Phase.Opened;
	}

	public bool IsWindowCompletelyClosed()
	{
		return !gameObject.activeInHierarchy || CurrentPhase == Phase.Hidden;
	}

	/// <summary>
	/// Shows the sibling window named windowName and hides this one: through the parent window
	/// for a child window, through UIMainController otherwise. An empty name only hides.
	/// </summary>
	public void SwitchWindow(string windowName)
	{
		UIBaseWindow parentWindow = ParentWindow;
		if (parentWindow != null)
		{
			parentWindow.SwitchChildWindow(windowName);
			return;
		}

		if (windowName == nameId)
		{
			if (!IsWindowVisible())
			{
				OpenWindow();
			}
			return;
		}

		// A screen shown as it is (never opened, such as the garden's HUD) stays under the window it
		// opens, as it stays when all windows close.
		if (_phase != Phase.None)
		{
			CloseWindow();
		}
		OpenWindowByName(windowName);
	}

	/// <summary>
	/// Opens the child window named windowName and closes every other open child; a name that is
	/// not a child is opened through UIMainController. An empty name closes all children.
	/// </summary>
	public void SwitchChildWindow(string windowName)
	{
		bool isChildFound = false;
		foreach (UIBaseWindow child in GetChildWindows())
		{
			if (!string.IsNullOrEmpty(windowName) && child.nameId == windowName)
			{
				isChildFound = true;
				if (!child.IsWindowVisible())
				{
					child.OpenWindow();
				}
			}
			else if (child.IsWindowVisible())
			{
				child.CloseWindow();
			}
		}

		if (!isChildFound)
		{
			OpenWindowByName(windowName);
		}
	}

	/// <summary>
	/// Instantiates a window prefab as a child of this window, registers it with UIMainController
	/// under its nameId and leaves it closed.
	/// </summary>
	public UIBaseWindow AddChildPopup(UIBaseWindow windowPrefab)
	{
		UIBaseWindow window = Instantiate(windowPrefab, transform, false);
		window.nameId = string.IsNullOrEmpty(windowPrefab.nameId) ? windowPrefab.name : windowPrefab.nameId;
		window.name = window.nameId;
		UIMainController.Instance.AddWindow(window);
		window.HideWindowImmediately();
		return window;
	}

	/// <summary>
	/// Opens this window now if no other window is open, otherwise once the window on top
	/// closes.
	/// </summary>
	public void OpenWindowInQueue()
	{
		UIMainController.Instance.OpenWindowInQueue(this);
	}

	private void OpenWindowByName(string windowName)
	{
		if (string.IsNullOrEmpty(windowName))
		{
			return;
		}

		UIBaseWindow window = UIMainController.Instance.GetWindow(windowName);
		if (window != null && !window.IsWindowVisible())
		{
			window.OpenWindow();
		}
	}

	private List<UIBaseWindow> GetChildWindows()
	{
		List<UIBaseWindow> children = new List<UIBaseWindow>();
		foreach (UIBaseWindow window in GetComponentsInChildren<UIBaseWindow>(true))
		{
			if (window != this && window.ParentWindow == this)
			{
				children.Add(window);
			}
		}

		return children;
	}

	private void EnsureCreated()
	{
		if (_isCreated)
		{
			return;
		}

		_isCreated = true;
		CreateWindow();
	}

	private void ShowWindow(UIAnimationMode mode)
	{
		// A window shown from the start (never opened) goes through a full open.
		Phase phase = _phase;
		if (phase == Phase.Opened && gameObject.activeInHierarchy && mode != UIAnimationMode.Force)
		{
			EnsureCreated();
			UIMainController.Instance.OnWindowOpened(this);
			transform.SetAsLastSibling();
			return;
		}

		if (phase == Phase.Opening && mode == UIAnimationMode.Default)
		{
			return;
		}

		StopTransition();
		_phase = Phase.Opening;
		gameObject.SetActive(true);
		EnsureCreated();
		transform.SetAsLastSibling();
		UIMainController.Instance.OnWindowOpened(this);
		SwitchState(WindowState.NONE);

		UIBaseWindowAnimation windowAnimation = WindowAnimation;
		if (mode == UIAnimationMode.Immediate || !gameObject.activeInHierarchy)
		{
			if (windowAnimation != null)
			{
				windowAnimation.ShowImmediately();
			}
			CompleteOpen();
			return;
		}

		if (windowAnimation != null)
		{
			if (mode == UIAnimationMode.Force)
			{
				windowAnimation.HideImmediately();
			}
			windowAnimation.PlayOpenAnimation();
		}

		_transitionCoroutine = StartCoroutine(OpenCoroutine());
	}

	private void HideWindow(UIAnimationMode mode)
	{
		Phase phase = CurrentPhase;
		if (phase == Phase.Hidden || (phase == Phase.Closing && mode == UIAnimationMode.Default))
		{
			return;
		}

		StopTransition();
		_phase = Phase.Closing;
		if (UIMainController.HasInstance())
		{
			UIMainController.Instance.OnWindowClosed(this);
		}
		SwitchState(WindowState.NONE);

		UIBaseWindowAnimation windowAnimation = WindowAnimation;
		if (mode == UIAnimationMode.Immediate || windowAnimation == null || !gameObject.activeInHierarchy)
		{
			if (windowAnimation != null)
			{
				windowAnimation.HideImmediately();
			}
			CompleteClose();
			return;
		}

		if (mode == UIAnimationMode.Force)
		{
			windowAnimation.ShowImmediately();
		}
		windowAnimation.PlayCloseAnimation();
		_transitionCoroutine = StartCoroutine(CloseCoroutine());
	}

	private IEnumerator OpenCoroutine()
	{
		// The first frame lets the animation start; the window is completely open at the end of
		// the frame in which no animation plays any more.
		yield return null;
		UIBaseWindowAnimation windowAnimation = WindowAnimation;
		while (windowAnimation != null && windowAnimation.IsAnimationPlaying())
		{
			windowAnimation.UpdateAnimation();
			yield return null;
		}

		yield return new WaitForEndOfFrame();
		_transitionCoroutine = null;
		CompleteOpen();
	}

	private IEnumerator CloseCoroutine()
	{
		yield return null;
		UIBaseWindowAnimation windowAnimation = WindowAnimation;
		while (windowAnimation != null && windowAnimation.IsAnimationPlaying())
		{
			windowAnimation.UpdateAnimation();
			yield return null;
		}

		_transitionCoroutine = null;
		CompleteClose();
	}

	private void CompleteOpen()
	{
		_phase = Phase.Opened;
		SwitchState(WindowState.Open);
	}

	private void CompleteClose(bool deactivate = true)
	{
		_phase = Phase.Hidden;
		if (deactivate)
		{
			gameObject.SetActive(false);
		}
		SwitchState(WindowState.Closed);
		Action actionOnClose = _actionOnClose;
		_actionOnClose = null;
		if (actionOnClose != null)
		{
			actionOnClose();
		}
	}

	private void StopTransition()
	{
		if (_transitionCoroutine != null)
		{
			StopCoroutine(_transitionCoroutine);
			_transitionCoroutine = null;
		}

		if (WindowAnimation != null && WindowAnimation.IsAnimationPlaying())
		{
			WindowAnimation.StopAnimation();
		}
	}
}
