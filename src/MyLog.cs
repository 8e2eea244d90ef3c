/*
 * Shows every Unity log message in a TextMeshPro text area while enabled, hooking the log event in
 * OnEnable and releasing it in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MyLog : MonoBehaviour
{
	public TMP_Text TextArea;
	string myLog;
	Queue myLogQueue = new Queue();

	void OnEnable()
	{
		Application.logMessageReceived += HandleLog;
	}

	void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}

	void HandleLog(string logString, string stackTrace, LogType type)
	{
		myLog = logString;
		string newString = "\n [" + type + "] : " + myLog;
		myLogQueue.Enqueue(newString);
		if(type == LogType.Exception)
		{
			newString = "\n" + stackTrace;
			myLogQueue.Enqueue(newString);
		}
		// Entries are never dequeued, so the full history is rebuilt on each message.
		myLog = string.Empty;
		foreach (string mylog in myLogQueue)
		{
			myLog += mylog;
		}
		if(TextArea != null)
			TextArea.text = myLog;
	}
}
