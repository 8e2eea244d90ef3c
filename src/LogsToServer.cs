/*
 * Collects recent Unity log output in one persistent buffer and sends it to the game server on
 * request.
 */
using System.Text;
using UnityEngine;

public class LogsToServer : MonoSingleton<LogsToServer>
{
    private StringBuilder sbLogs;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        sbLogs = new StringBuilder();
        Application.logMessageReceived += Log;
    }

    private void Log(string logString, string stackTrace, LogType type)
    {
        sbLogs.Append(logString);
        sbLogs.Append("\n");
        if (type == LogType.Error || type == LogType.Exception)
            sbLogs.Append(stackTrace);

        // Trims from the front so only the newest 20000 characters stay; a length of 20500 drops
        // the first 500.
        if (sbLogs.Length > 20000)
            sbLogs.Remove(0, sbLogs.Length - 20000);
    }

    public void SendLog()
    {
        GameServer.Instance.SendLog(sbLogs.ToString());
    }
}
