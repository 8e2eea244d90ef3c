using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Match3Engine;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A test's own device: a new process (no objects, none of the game's statics) with its persistent data in a temp folder
// of its own. OfBuild adds copies of the build's Resources and Bundles (the test may change them), the server stand-in
// on a free port serving them, and the host's scenes; EnterGarden starts the game as a player does. Errors collects what
// the frames threw. Dispose puts everything back and deletes the folder. Below: the host's input as the tests play it.
public sealed class GameContent : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public readonly List<Exception> Errors = new List<Exception>();

    public GameContent()
    {
        Runner.Reset();
        ProcessState.Forget();
        Directory.CreateDirectory(Data);
        Device.persistentDataPath = Data;
        Device.machineDataPath = Path.Combine(Folder, "machine");
        Runner.ExceptionThrown += Errors.Add;
    }

    public string Data
    {
        get { return Path.Combine(Folder, "data"); }
    }

    public string ResourcesFolder
    {
        get { return Path.Combine(Folder, "Resources"); }
    }

    public string BundlesFolder
    {
        get { return Path.Combine(Folder, "Bundles"); }
    }

    public GameServerStandIn Server { get; private set; }

    public static GameContent OfBuild()
    {
        GameContent content = new GameContent();
        Copy(Path.Combine(AppContext.BaseDirectory, "Resources"), content.ResourcesFolder);
        Copy(Path.Combine(AppContext.BaseDirectory, "Bundles"), content.BundlesFolder);
        content.Server = GameServerStandIn.Start(0, content.BundlesFolder,
            System.Text.Encoding.UTF8.GetString(ConstantsNetwork.GetServerKeyBytes()), Path.Combine(content.Folder, "server"));
        content.Restart();
        return content;
    }

    // A file of the content: path under Folder, such as "Resources/FUE/Quest1.json".
    public void Write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Folder, path)));
        File.WriteAllText(Path.Combine(Folder, path), text);
    }

    // A new process on the same device: no objects, none of the game's statics, settings read again.
    public void Restart()
    {
        Runner.Reset();
        ProcessState.Forget();
        Resources.DataFolder = ResourcesFolder;
        Start.UseServerPort(Server.Port);
        Start.Setup();
    }

    // The start screen's button, as a player taps it, then the garden (settled for a second), a new player's welcome
    // skipped.
    public static GameController EnterGarden()
    {
        PressStart();
        Assert.True(Start.PlayUntil(InGarden, 30f), "the garden was not reached");
        Start.Play(1f);
        SkipWelcome();
        return GameController.Instance;
    }

    // A new player's welcome cutscene (the quest L1_Q1_Welcome's, whose line waits for the player) ended with the
    // dialogue's skip button, and played out.
    private static void SkipWelcome()
    {
        if (IsOpen("CharacterDialogue"))
        {
            UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue").OnSkipButtonClick();
            Assert.True(Until(() => !IsOpen("CharacterDialogue"), 10f), "the welcome was not skipped");
            Play(1f);
        }
    }

    // The start screen, then its button as a player taps it.
    public static void PressStart()
    {
        Start.Load("GameStart");
        Start.Play(1f);
        Start.Input("UIStartScreenWindow.OnStartButtonClick");
    }

    public static bool InGarden()
    {
        return GameController.HasInstance && GameController.Instance.IsCompleteLoading;
    }

    // Nothing that ran in this code (stack trace parts, such as "Match3Engine.") threw in a frame.
    public void AssertRanCleanly(params string[] code)
    {
        Exception error = Errors.Find(e => e.StackTrace != null && code.Any(c => e.StackTrace.Contains(c)));
        Assert.True(error == null, error == null ? string.Empty : error.ToString());
    }

    public void Dispose()
    {
        Runner.ExceptionThrown -= Errors.Add;
        Runner.Reset();
        if (Server != null)
        {
            Server.Stop();
        }
        Device.persistentDataPath = null;
        Device.machineDataPath = null;
        Resources.DataFolder = null;
        ProcessState.Forget();
        try
        {
            Directory.Delete(Folder, true);
        }
        catch (IOException)
        {
        }
    }

    private static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }

    // ---- the host's input, frame by frame ----

    // Frames until done, letting the network (real time) answer between them.
    public static bool Until(Func<bool> done, float seconds = 30f)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                return false;
            }
            Runner.Frame();
            Thread.Sleep(1);
        }
        return true;
    }

    // That much game time in frames, unpaced (Start.Play keeps to the clock).
    public static void Play(float seconds)
    {
        for (float t = 0f; t < seconds; t += 1f / 30f)
        {
            Runner.Frame();
        }
    }

    // A tap as the host takes it from its input: `Type.Method args` on a live component.
    public static void Tap(string line)
    {
        string error = null;
        Assert.True(Until(() => Start.Tap(line.Split(' '), out error)), line + ": " + error);
        Play(1f);
    }

    public static bool IsOpen(string window)
    {
        return UIMainController.HasInstance() && UIMainController.Instance.HasWindow(window)
            && UIMainController.Instance.GetWindow(window).IsWindowVisible();
    }

    // A new player's start: the start screen's button, the log-in and the bundles, then the garden.
    public static void ToGarden()
    {
        Start.Load("GameStart");
        Tap("UIStartScreenWindow.StartGame");
        Assert.True(Until(() => GameController.HasInstance && SceneLoader.Instance.CurrentSceneName == "CityMajor"
            && UIMainController.Instance.HasWindow("GameUI")), "the garden was not reached");
        Play(2f);
        SkipWelcome();
    }

    // The quest's level button, then the task window's play button.
    public static void StartQuestLevel()
    {
        Tap("UIGameWindow.OnStartMatch3ButtonClick quest_1");
        Assert.True(Until(() => IsOpen("TasksForLevel")), "the level's task window did not open");
        Tap("UIMatch3TaskWindow.StartLevel");
        Assert.True(Until(() => Match3Loaded() && Settled()), "the level did not start");
    }

    public static bool Match3Loaded()
    {
        return SessionAssistant.main != null;
    }

    public static bool Settled()
    {
        return SessionAssistant.main != null && SessionAssistant.logic != null && SessionAssistant.main.CanIFinish();
    }

    // lvl_0001 won on its started board (seed 1): the line of three, then the second line if the refill made none.
    public static void WinTheFirstLevel()
    {
        UnityEngine.Random.InitState(1);
        Swipe(2, 1, Side.Bottom);
        Until(() => SessionAssistant.logic.IsComplete || Settled());
        if (!SessionAssistant.logic.IsComplete)
        {
            Swipe(6, 1, Side.Bottom);
        }
        Assert.True(Until(() => IsOpen("LevelComplete")), "the level was not won");
    }

    // A swipe on the slot at (x, y), as the device input adapter passes it on.
    public static void Swipe(int x, int y, Side side)
    {
        Assert.True(Until(Settled), "the board did not settle");
        ControlAssistant.main.OnPointerSwap(FieldAssistant.main.GetSlot(x, y), side);
        Play(0.5f);
    }
}
