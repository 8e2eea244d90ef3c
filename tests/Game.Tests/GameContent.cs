using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

// A test's own device: a new process (no objects, none of the game's statics) with its persistent data in a temp folder
// of its own. OfBuild adds copies of the build's Resources and Bundles (the test may change them), the server stand-in
// on a free port serving them, and the host's scenes; EnterGarden starts the game as a player does. Dispose puts everything back and deletes the folder.
public sealed class GameContent : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public GameContent()
    {
        Runner.Reset();
        ProcessState.Forget();
        Directory.CreateDirectory(Data);
        Device.persistentDataPath = Data;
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

    // A new process on the same device: no objects, none of the game's statics, settings read again.
    public void Restart()
    {
        Runner.Reset();
        ProcessState.Forget();
        Resources.DataFolder = ResourcesFolder;
        Start.UseServerPort(Server.Port);
        Start.Setup();
    }

    // The start screen's button, as a player taps it, then the garden (settled for a second).
    public static GameController EnterGarden()
    {
        Start.Load("GameStart");
        Start.Play(1f);
        Start.Input("UIStartScreenWindow.OnStartButtonClick");
        Xunit.Assert.True(Start.PlayUntil(() => GameController.HasInstance && GameController.Instance.IsCompleteLoading, 30f),
            "the garden was not reached");
        Start.Play(1f);
        return GameController.Instance;
    }

    public void Dispose()
    {
        Runner.Reset();
        if (Server != null)
        {
            Server.Stop();
        }
        Device.persistentDataPath = null;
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
}
