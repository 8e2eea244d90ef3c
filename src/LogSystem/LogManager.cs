/*
 * Keeps the game's log. Every message Unity logs is buffered; Flush appends the buffer to
 * log.txt under Application.persistentDataPath (kept to its last MaxFileLines lines).
 * UploadToServer flushes, has LogsToServer send the recent log to the game server and hands the
 * kept lines to the callback (the support mail adds them to its body).
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace LogSystem
{
	public class LogManager : MonoSingleton<LogManager>
	{
		private const string LogFileName = "log.txt";
		private const int MaxFileLines = 2000;

		private readonly List<string> _buffer = new List<string>();

		private string LogFilePath
		{
			get { return Path.Combine(Application.persistentDataPath, LogFileName); }
		}

		protected override void Init()
		{
			base.Init();
			Application.logMessageReceived += OnLogMessageReceived;
		}

		protected override void OnDestroy()
		{
			Application.logMessageReceived -= OnLogMessageReceived;
			Flush();
			base.OnDestroy();
		}

		private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
		{
			string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}", DateTime.UtcNow, type, condition);
			_buffer.Add(line);
			if ((type == LogType.Error || type == LogType.Exception) && !string.IsNullOrEmpty(stackTrace))
			{
				_buffer.Add(stackTrace.TrimEnd());
			}
		}

		public void Flush()
		{
			if (_buffer.Count == 0)
			{
				return;
			}

			List<string> lines = ReadLines();
			lines.AddRange(_buffer);
			_buffer.Clear();
			if (lines.Count > MaxFileLines)
			{
				lines.RemoveRange(0, lines.Count - MaxFileLines);
			}

			try
			{
				File.WriteAllLines(LogFilePath, lines.ToArray());
			}
			catch (Exception exception)
			{
				Debug.LogWarning("Log file not written: " + exception.Message);
			}
		}

		public void UploadToServer(Action<List<string>> callback)
		{
			Flush();
			List<string> lines = ReadLines();
			LogsToServer.Instance.SendLog();

			if (callback != null)
			{
				callback(lines);
			}
		}

		private List<string> ReadLines()
		{
			try
			{
				if (File.Exists(LogFilePath))
				{
					return new List<string>(File.ReadAllLines(LogFilePath));
				}
			}
			catch (Exception exception)
			{
				Debug.LogWarning("Log file not read: " + exception.Message);
			}

			return new List<string>();
		}
	}
}
