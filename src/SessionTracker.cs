/*
 * Collects analytics events into packs keyed by session id and stores them in PlayerPrefs under
 * "SESSIONS_HISTORY". The constructor reads the stored packs back and deletes the key as it does
 * so. Each save also records the current session id and a Disconnect event, and the next read
 * appends that event to that session's pack. TrackOfflineEvents moves events recorded under
 * "UNAUTH" to the real session, then sends every pack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using UnityEngine;

public class SessionTracker
{
	private long _pauseTime;

	private Dictionary<string, GameServerOfflineEventsPack> _dict = new Dictionary<string, GameServerOfflineEventsPack>();

	public SessionTracker()
	{
		this.ReadEventsFromDisk();
	}

	public void UpdateSessionId(string oldSessionId, string newSessionId)
	{
		// Does nothing when the old id has no pack. Otherwise its events are appended to the new
		// id's pack, which is created if needed, and the old entry is removed.
		if (this._dict.ContainsKey(oldSessionId))
		{
			if (!this._dict.ContainsKey(newSessionId))
			{
				this._dict.Add(newSessionId, new GameServerOfflineEventsPack(newSessionId));
			}
			this._dict[newSessionId].List.AddRange(this._dict[oldSessionId].List);
			this._dict.Remove(oldSessionId);
		}
	}

	public void TrackOfflineEvents()
	{
		string currentSessionId = GameServer.Instance.GetCurrentSessionId();
		// While unauthenticated there is no real session to send under, so events stay queued.
		if ("UNAUTH".Equals(currentSessionId))
		{
			return;
		}
		this.UpdateSessionId("UNAUTH", currentSessionId);
		using (Dictionary<string, GameServerOfflineEventsPack>.ValueCollection.Enumerator enumerator = this._dict.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GameServerOfflineEventsPack pack = enumerator.Current;
				pack.SendAll();
			}
		}
	}

	public void OnReadSave()
	{
	}

	public void OnAppPause()
	{
		this._pauseTime = DateTimeUtils.GetCurrentTimeInMs();
	}

	public void OnAppResume()
	{
		if (this._pauseTime > 0L && DateTimeUtils.GetCurrentTimeInMs() > this._pauseTime + Constants.SESSION_DISCONNECT_TIME)
		{
			string currentSessionId = GameServer.Instance.GetCurrentSessionId();
			bool isOnline = GameServer.Instance.IsOnline();
		}
	}

	public void OnAppDestroy()
	{
	}

	public void AddEvent(GameServerOfflineEventType type, Dictionary<string, object> rest = null)
	{
		// Tags the event with the current session id and online state, and passes a custom time of
		// 0.
		string currentSessionId = GameServer.Instance.GetCurrentSessionId();
		bool isOnline = GameServer.Instance.IsOnline();
		this.AddEvent(currentSessionId, type, isOnline, 0L, rest);
	}

	public void SaveSession()
	{
		this.SaveEventsToDisk();
	}

	private bool IsProgressLoaded()
	{
		return StorageController.HasInstance && StorageController.Instance.Progress != null;
	}

	private void AddEvent(string sessionId, GameServerOfflineEventType type, bool isOnlineEvent, long customTime = 0L, Dictionary<string, object> rest = null)
	{
		// Events are dropped until StorageController has loaded the player's progress.
		if (!this.IsProgressLoaded())
		{
			return;
		}
		if (!this._dict.ContainsKey(sessionId))
		{
			this._dict.Add(sessionId, new GameServerOfflineEventsPack(sessionId));
		}
		this._dict[sessionId].AddEvent(type, isOnlineEvent, customTime, rest);
	}

	private void SaveEventsToDisk()
	{
		// Packs with no events are left out of the stored data.
		IEnumerable<GameServerOfflineEventsPack> packs = this._dict.Values.Where((GameServerOfflineEventsPack x) => !x.IsEmpty);
		SessionsDTO sessionsDTO = new SessionsDTO();
		sessionsDTO.Packs = new List<GameServerOfflineEventsPack>(packs);
		sessionsDTO.BreakSid = GameServer.Instance.GetCurrentSessionId();
		sessionsDTO.BreakEvent = new GameServerOfflineEvent(GameServerOfflineEventType.Disconnect, GameServer.Instance.IsOnline(), 0L, null);
		string val = SerializationUtils.Serialize<SessionsDTO>(sessionsDTO);
		try
		{
			PlayerPrefs.SetString("SESSIONS_HISTORY", val);
		}
		catch (Exception ex)
		{
			Debug.Log("WRITE SESSIONS TO PREFS EXCEPTION " + ex.Message);
		}
	}

	private void AddPreviousDisconnectEvent(SessionsDTO sessionDTO)
	{
		string breakSid = sessionDTO.BreakSid;
		if (!string.IsNullOrEmpty(breakSid))
		{
			if (!this._dict.ContainsKey(breakSid))
			{
				this._dict.Add(breakSid, new GameServerOfflineEventsPack(breakSid));
			}
			this._dict[breakSid].List.Add(sessionDTO.BreakEvent);
		}
	}

	private void ReadEventsFromDisk()
	{
		try
		{
			string saved = PlayerPrefs.GetString("SESSIONS_HISTORY");
			if (!string.IsNullOrEmpty(saved))
			{
				// The key is deleted before deserialising, so stored data that cannot be read is
				// discarded rather than retried on the next start.
				PlayerPrefs.DeleteKey("SESSIONS_HISTORY");
				SessionsDTO sessionsDTO = SerializationUtils.Deserialize<SessionsDTO>(saved);
				sessionsDTO.Packs.ForEach(delegate(GameServerOfflineEventsPack x)
				{
					// A duplicate session id makes Add throw; the catch below logs this only in
					// debug mode.
					this._dict.Add(x.SessionId, x);
				});
				this.AddPreviousDisconnectEvent(sessionsDTO);
			}
			else
			{
				Debug.Log("No sessions data stored yet");
			}
		}
		catch (Exception ex)
		{
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("READ SESSIONS FROM PREFS EXCEPTION " + ex.Message);
			}
		}
	}
}
