/*
 * On Awake, hooks a static delegate to Unity's logMessageReceived; the handler itself has an empty
 * body.
 */
using UnityEngine;

public class IOSLogs : MonoSingleton<IOSLogs> {
    static Application.LogCallback appLogCallback;
    
    void Awake()
    {
        // The delegate is created once and shared by every instance.
        if (appLogCallback == null)
        {
            appLogCallback = new Application.LogCallback(LogToiOS);
        }
        Application.logMessageReceived += appLogCallback;
    }
    
    public static void LogToiOS(string logString, string stackTrace,
        LogType type)
    {
    }
}
