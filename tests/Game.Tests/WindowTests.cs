// The window rules every screen rests on, through real windows of src/ under a real UIMainController: a
// window found by its name, open and close with their states, popups answering Accepted or Denied, the Escape
// (Android back) button, the window queue and the switch between windows.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Exercises UIMainController and UIBaseWindow together, on a root object holding two popups
/// created inactive, with the controller added to the root after them. Each test drives time
/// through Runner, either frame by frame or by seconds, since opening, closing, queued opening and
/// object destruction only finish as frames pass. Most popup tests wait two frames after opening,
/// because a window is visible at once but reports Open only after that. Runner.Reset in both the
/// constructor and Dispose keeps the scene of one test, and its UIMainController.Instance, out of
/// the next.
/// </summary>
[Collection("Engine")]
public class WindowTests : IDisposable
{
    private readonly UIMainController _controller;
    private readonly UIAskForMoveBusinessPopup _askPopup;
    private readonly UIQuitGamePopup _quitPopup;

    public WindowTests()
    {
        // Cleared before any object is built so the controller created below becomes
        // UIMainController.Instance.
        Runner.Reset();
        GameObject root = new GameObject("UIRoot");
        _askPopup = CreateClosedWindow<UIAskForMoveBusinessPopup>(UIConstants.POPUP_ASK_MOVE_BUSINESS, root.transform);
        _quitPopup = CreateClosedWindow<UIQuitGamePopup>(UIConstants.POPUP_QUIT_GAME, root.transform);
        // Added last, when both popups already sit under the root; the first test shows it then
        // knows them by name.
        _controller = root.AddComponent<UIMainController>();
    }

    public void Dispose()
    {
        Runner.Reset();
    }

    /// <summary>
    /// Builds a window whose object name becomes its nameId (the first test checks this for the
    /// quit popup).
    /// </summary>
    private static T CreateClosedWindow<T>(string windowName, Transform parent) where T : UIBaseWindow
    {
        GameObject go = new GameObject(windowName);
        // Made inactive before the component is added, so the window starts closed; the open tests
        // assert it is not visible at the start.
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Advances Runner one frame per count; a count of zero runs no frame.
    /// </summary>
    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Runner.Frame();
        }
    }

    [Fact]
    public void WindowUnderTheRootIsFoundByItsName()
    {
        // Adding the component to the root is enough to make it the singleton.
        Assert.Same(_controller, UIMainController.Instance);
        Assert.True(UIMainController.HasInstance());
        Assert.True(_controller.HasWindow(UIConstants.POPUP_ASK_MOVE_BUSINESS));
        Assert.Same(_askPopup, _controller.GetWindow<UIAskForMoveBusinessPopup>(UIConstants.POPUP_ASK_MOVE_BUSINESS));
        Assert.Same(_quitPopup, _controller.GetWindow(UIConstants.POPUP_QUIT_GAME));
        Assert.Equal(UIConstants.POPUP_QUIT_GAME, _quitPopup.nameId);

        Assert.False(_controller.HasWindow("NoSuchWindow"));
        Assert.Null(_controller.GetWindow("NoSuchWindow"));
        // A name that exists but holds another window type gives null rather than a cast error.
        Assert.Null(_controller.GetWindow<UIQuitGamePopup>(UIConstants.POPUP_ASK_MOVE_BUSINESS));
    }

    [Fact]
    public void WindowNotYetLoadedComesClosedFromItsPrefab()
    {
        // The prefab sits under the UI/Windows/ path; asking the controller for an unknown name
        // loads it from there.
        Resources.RegisterPrefab("UI/Windows/TestLoadedPopup", () =>
        {
            GameObject prefab = new GameObject("TestLoadedPopup");
            prefab.AddComponent<UIAskForMoveBusinessPopup>();
            return prefab;
        });

        UIAskForMoveBusinessPopup loaded = _controller.GetWindow<UIAskForMoveBusinessPopup>("TestLoadedPopup");
        Assert.NotNull(loaded);
        // The loaded copy is placed under windowsRoot and stays closed until opened.
        Assert.Same(_controller.windowsRoot, loaded.transform.parent);
        Assert.False(loaded.IsWindowVisible());
        Assert.True(_controller.HasWindow("TestLoadedPopup"));
        Assert.Same(loaded, _controller.GetWindow("TestLoadedPopup"));

        loaded.OpenWindow();
        Assert.True(loaded.IsWindowVisible());
    }

    [Fact]
    public void ScenePreloaderRegistersItsWindowsAndUndoesItOnDestroy()
    {
        Resources.RegisterPrefab("TestScene/SceneScreen", () =>
        {
            GameObject prefab = new GameObject("SceneScreen");
            prefab.AddComponent<UIAskForMoveBusinessPopup>().nameId = "SceneScreen";
            return prefab;
        });
        UIBaseWindow screenPrefab = Resources.Load<GameObject>("TestScene/SceneScreen").GetComponent<UIBaseWindow>();

        GameObject sceneObject = new GameObject("ScenePreloader");
        // Kept inactive so its lists can be filled before it runs; activating it below starts the
        // preloading.
        sceneObject.SetActive(false);
        UIScenePreloader preloader = sceneObject.AddComponent<UIScenePreloader>();
        preloader.preloadPrefabs = new[] { screenPrefab };
        preloader.preloadInstances = new List<UIBaseWindow>();
        // The quit popup is shown first so the test can see the preloader hide it and bring it
        // back.
        preloader.unusedWindows = new List<UIBaseWindow> { _quitPopup };
        _quitPopup.ShowWindowImmediately();
        sceneObject.SetActive(true);

        UIBaseWindow screen = _controller.GetWindow("SceneScreen");
        Assert.NotNull(screen);
        // The controller holds a new instance of the prefab, not the prefab itself.
        Assert.NotSame(screenPrefab, screen);
        Assert.True(screen.IsWindowVisible());
        Assert.False(_quitPopup.gameObject.activeSelf);

        UnityEngine.Object.Destroy(sceneObject);
        // Destroy takes effect at the end of a frame, so one frame runs before the registration is
        // checked.
        Runner.Frame();
        Assert.False(_controller.HasWindow("SceneScreen"));
        Assert.True(_quitPopup.IsWindowVisible());
    }

    [Fact]
    public void AddedWindowIsFoundAndRemovedWindowIsNot()
    {
        // Parented under the controller rather than found under the root, so AddWindow is what
        // registers it.
        UIQuitGamePopup extra = CreateClosedWindow<UIQuitGamePopup>("ExtraPopup", _controller.transform);
        _controller.AddWindow(extra);
        Assert.Same(extra, _controller.GetWindow<UIQuitGamePopup>("ExtraPopup"));

        _controller.RemoveWindow(extra);
        Assert.False(_controller.HasWindow("ExtraPopup"));
    }

    [Fact]
    public void OpenWindowIsVisibleAtOnceAndCompletelyOpenAfterAFrame()
    {
        Assert.False(_askPopup.IsWindowVisible());

        _askPopup.OpenWindow();
        Assert.True(_askPopup.gameObject.activeSelf);
        Assert.True(_askPopup.IsWindowVisible());
        Assert.False(_askPopup.IsWindowCompletelyOpen());
        // Visible and active, yet still in NONE until frames pass.
        Assert.Equal(UIBaseWindow.WindowState.NONE, _askPopup.CurrentState);

        Frames(2);
        Assert.True(_askPopup.IsWindowCompletelyOpen());
        Assert.Equal(UIBaseWindow.WindowState.Open, _askPopup.CurrentState);
    }

    [Fact]
    public void ClosedWindowIsHiddenAndCompletelyClosed()
    {
        _askPopup.OpenWindow();
        Frames(2);

        // With no animation component, closing finishes at once: hidden, inactive and Closed in
        // the same call.
        _askPopup.CloseWindow();
        Assert.False(_askPopup.IsWindowVisible());
        Assert.False(_askPopup.gameObject.activeSelf);
        Assert.True(_askPopup.IsWindowCompletelyClosed());
        Assert.Equal(UIBaseWindow.WindowState.Closed, _askPopup.CurrentState);
    }

    [Fact]
    public void WindowAnimationDecidesWhenOpeningAndClosingEnd()
    {
        // The window waits on this component's IsAnimationPlaying, which here stays true for 0.5
        // seconds.
        TimedWindowAnimation animation = _askPopup.gameObject.AddComponent<TimedWindowAnimation>();

        _askPopup.OpenWindow();
        Assert.Equal(1, animation.openPlays);
        // 0.2 of 0.5 seconds has passed, so the window is still opening.
        Runner.Run(0.2f);
        Assert.Equal(UIBaseWindow.WindowState.NONE, _askPopup.CurrentState);
        Assert.False(_askPopup.IsWindowCompletelyOpen());
        // 0.7 seconds in all exceeds 0.5, so the open finishes.
        Runner.Run(0.5f);
        Assert.True(_askPopup.IsWindowCompletelyOpen());
        Assert.Equal(UIBaseWindow.WindowState.Open, _askPopup.CurrentState);

        _askPopup.CloseWindow();
        Assert.Equal(1, animation.closePlays);
        Assert.False(_askPopup.IsWindowVisible());
        // Closing hides the window at once but keeps its object active until the close animation
        // ends, again after 0.5 seconds.
        Assert.True(_askPopup.gameObject.activeSelf);
        Runner.Run(0.2f);
        Assert.True(_askPopup.gameObject.activeSelf);
        Runner.Run(0.5f);
        Assert.False(_askPopup.gameObject.activeSelf);
        Assert.Equal(UIBaseWindow.WindowState.Closed, _askPopup.CurrentState);
    }

    [Fact]
    public void PopupAnswersAcceptedOnce()
    {
        List<PopupCallbackType> answers = new List<PopupCallbackType>();
        // The callback receives the popup's answer; only its CallbackType is recorded.
        _askPopup.OpenPopup(x => answers.Add(x.CallbackType));
        Frames(2);

        _askPopup.OnContinueButtonAction();
        Assert.Equal(new[] { PopupCallbackType.Accepted }, answers);
        Assert.False(_askPopup.IsWindowVisible());

        // The popup has already answered and closed, so a second press adds nothing.
        _askPopup.OnContinueButtonAction();
        Assert.Single(answers);
    }

    [Fact]
    public void PopupAnswersDenied()
    {
        List<PopupCallbackType> answers = new List<PopupCallbackType>();
        _askPopup.OpenPopup(x => answers.Add(x.CallbackType));
        Frames(2);

        _askPopup.OnCloseButtonAction();
        Assert.Equal(new[] { PopupCallbackType.Denied }, answers);
        Assert.False(_askPopup.IsWindowVisible());
    }

    [Fact]
    public void EscapeClosesTheTopPopupWithDenied()
    {
        List<PopupCallbackType> answers = new List<PopupCallbackType>();
        // The quit popup opens first and the ask popup on top of it, so Escape has two candidates.
        _quitPopup.OpenPopup(x => { });
        _askPopup.OpenPopup(x => answers.Add(x.CallbackType));
        Frames(2);

        // The key is held for one frame so the controller sees it pressed during a frame.
        InputFeed.Press(KeyCode.Escape);
        Frames(1);
        InputFeed.Release(KeyCode.Escape);

        Assert.Equal(new[] { PopupCallbackType.Denied }, answers);
        Assert.False(_askPopup.IsWindowVisible());
        // Only the top popup answers Denied and closes; the one beneath stays open.
        Assert.True(_quitPopup.IsWindowVisible());
    }

    [Fact]
    public void EscapeWithNoWindowOpenShowsTheQuitGamePopup()
    {
        // With nothing open, Escape opens the quit popup instead of closing anything.
        _controller.CloseAllWindowByEscape();
        Assert.True(_quitPopup.IsWindowVisible());

        // Two frames let the quit popup open fully; the second Escape then closes it.
        Frames(2);
        _controller.CloseAllWindowByEscape();
        Assert.False(_quitPopup.IsWindowVisible());
    }

    [Fact]
    public void WindowThatPreventsEscapeStaysOpen()
    {
        List<PopupCallbackType> answers = new List<PopupCallbackType>();
        _askPopup.OpenPopup(x => answers.Add(x.CallbackType));
        // Set after opening; the Escape below then neither closes it, answers it nor opens the
        // quit popup.
        _askPopup.PreventWindowEscape(true);
        Frames(2);

        _controller.CloseAllWindowByEscape();
        Assert.True(_askPopup.IsWindowVisible());
        Assert.Empty(answers);
        Assert.False(_quitPopup.IsWindowVisible());
    }

    [Fact]
    public void QueuedWindowOpensAfterTheTopWindowCloses()
    {
        _quitPopup.OpenPopup(x => { });
        Frames(2);

        // Another window is open, so this one waits in the queue instead of showing.
        _askPopup.OpenWindowInQueue();
        Assert.False(_askPopup.IsWindowVisible());

        _quitPopup.CloseWindow();
        Assert.False(_askPopup.IsWindowVisible());
        // Closing the top window does not open the queued one at once; it opens after
        // QUEUE_OPEN_DELAY, with 0.2 seconds added as margin.
        Runner.Run(UIConstants.QUEUE_OPEN_DELAY + 0.2f);
        Assert.True(_askPopup.IsWindowVisible());
    }

    [Fact]
    public void SwitchWindowClosesThisOneAndOpensTheNamedOne()
    {
        _askPopup.OpenWindow();
        Frames(2);

        _askPopup.SwitchWindow(UIConstants.POPUP_QUIT_GAME);
        Assert.False(_askPopup.IsWindowVisible());
        Assert.True(_quitPopup.IsWindowVisible());
    }

    [Fact]
    public void CloseAllWindowClosesEveryOpenWindow()
    {
        _askPopup.OpenWindow();
        _quitPopup.OpenWindow();
        Frames(2);

        _controller.CloseAllWindow();
        Assert.False(_askPopup.IsWindowVisible());
        Assert.False(_quitPopup.IsWindowVisible());
    }

    [Fact]
    public void ScreenShownFromTheStartIsVisibleAndNotClosedWithTheOpenWindows()
    {
        // A plain base window on an active object under windowsRoot counts as visible without ever
        // being opened.
        GameObject go = new GameObject("Screen");
        go.transform.SetParent(_controller.windowsRoot, false);
        UIBaseWindow screen = go.AddComponent<UIBaseWindow>();
        _controller.AddWindow(screen);
        _askPopup.OpenWindow();
        Frames(2);

        Assert.True(screen.IsWindowVisible());
        // CloseAllWindow closes the opened popup but leaves this screen shown.
        _controller.CloseAllWindow();
        Assert.True(screen.IsWindowVisible());
        Assert.False(_askPopup.IsWindowVisible());
    }

    [Fact]
    public void ActionOnCloseRunsOnceWhenTheWindowHasClosed()
    {
        int closes = 0;
        // The action fires on the close below and is then spent: reopening and closing again
        // leaves the count at 1.
        _askPopup.SetActionOnClose(() => closes++);
        _askPopup.OpenWindow();
        Frames(2);
        Assert.Equal(0, closes);

        _askPopup.CloseWindow();
        Assert.Equal(1, closes);
        _askPopup.OpenWindow();
        _askPopup.CloseWindow();
        Assert.Equal(1, closes);
    }

    [Fact]
    public void HideAllWindowImmediatelyKeepsOnlyTheTopWindow()
    {
        _askPopup.OpenWindow();
        _quitPopup.OpenWindow();
        Frames(2);

        // The quit popup, opened last, is the one kept visible.
        _controller.HideAllWindowImmediately();
        Assert.False(_askPopup.IsWindowVisible());
        Assert.True(_quitPopup.IsWindowVisible());
    }
}

// A window animation that plays for a fixed time: enough to see a window wait for its animation.
public class TimedWindowAnimation : UIBaseWindowAnimation
{
    /// <summary>
    /// Seconds each open or close animation lasts; the window test's run of 0.2 then 0.5 seconds
    /// depends on it being 0.5.
    /// </summary>
    public float duration = 0.5f;
    /// <summary>
    /// Counts kept so tests can check that opening and closing each started the animation exactly
    /// once.
    /// </summary>
    public int openPlays;
    public int closePlays;
    /// <summary>
    /// -1 means no animation: Time.time is never below it, so IsAnimationPlaying is false.
    /// </summary>
    private float _endTime = -1f;

    public override bool IsAnimationPlaying() { return Time.time < _endTime; }
    /// <summary>
    /// Opening at time t keeps IsAnimationPlaying true until t + duration, for example 0.5 seconds
    /// later.
    /// </summary>
    public override void PlayOpenAnimation() { openPlays++; _endTime = Time.time + duration; }
    public override void PlayCloseAnimation() { closePlays++; _endTime = Time.time + duration; }
    /// <summary>
    /// Nothing to step each frame; the end time alone decides when the animation is over.
    /// </summary>
    public override void UpdateAnimation() { }
    /// <summary>
    /// Ending at once resets the end time, so any running animation counts as finished.
    /// </summary>
    public override void HideImmediately() { _endTime = -1f; }
    public override void ShowImmediately() { _endTime = -1f; }
    public override void StopAnimation() { _endTime = -1f; }
}
