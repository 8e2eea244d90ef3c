using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

// The start: plays Unity's part for the game's scripts. `dotnet run --project host [firstScene]` loads GameStart (or the
// named scene) and runs the player loop in real time; each line on standard input is a tap on a live component
// (`UIStartScreenWindow.OnStartButtonClick`, `UIGameWindow.OnStartMatch3ButtonClick quest_1`) or `wait SECONDS`; the game
// logs to standard output. The server stand-in starts first, on the port GeneralSettings names (GAME_SERVER_PORT moves
// it, GAME_OFFLINE=1 leaves it stopped), keeping its state in ./.gameserver; the device's persistent data is ./.gamedata
// (or GAME_DATA_PATH).
public static class Program
{
    public static int Main(string[] args)
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_PATH")))
        {
            UnityEngine.StandIn.Device.persistentDataPath = Path.GetFullPath(".gamedata");
        }
        int port;
        if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port))
        {
            Start.UseServerPort(port);
        }
        else
        {
            port = GameServerStandIn.DefaultPort;
        }
        if (Environment.GetEnvironmentVariable("GAME_OFFLINE") != "1")
        {
            Start.StartServer(port, Path.GetFullPath(".gameserver"));
        }
        Start.Setup();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[Host] scene " + scene.name + " loaded");
        Start.Load(args.Length > 0 ? args[0] : "GameStart");

        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Start.Play(1f);
        string next;
        while (!lines.IsCompleted)
        {
            if (lines.TryTake(out next, 33))
            {
                Start.Input(next);
            }
            else
            {
                Start.Play(0f);
            }
        }
        Start.Play(Start.SettleSeconds);
        // The end of the input is the player closing the game: Unity tells the scripts (OnApplicationQuit), which save.
        UnityEngine.StandIn.Runner.SendApplicationQuit();
        Start.Play(1f);
        return 0;
    }
}
