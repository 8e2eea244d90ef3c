/*
 * Defines the data contracts for offline event tracking. GameServerOfflineEvent takes a snapshot
 * of the current progress with a timestamp and converts its enum type to and from a string.
 * GameServerOfflineEventsPack collects events under a session id and sends them in a batch through
 * GameServer.TrackOfflineEvent. It uses each event's Status to stop overlapping sends and to
 * resend after server errors. OfflineEventsPackDTO wraps an event list with a send time and format
 * version; the two classes at the end describe responses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Assets.Scripts.Core;
using UnityEngine;

#region request

[System.Serializable]
[DataContract]
public class GameServerOfflineEvent
{
	/// <summary>
	/// Not a DataMember, so it is serialized only through the type property below.
	/// </summary>
	public GameServerOfflineEventType eventType;

	[DataMember(Name = "type")]
	public string type
	{
		// Each of the eight enum values maps to an upper-case name. Any other value throws
		// NotSupportedException, which makes serializing such an event fail.
		get
		{
			switch (eventType)
			{
				case GameServerOfflineEventType.Connect:
					return "CONNECT";
				case GameServerOfflineEventType.SetLevel:
					return "SET_LEVEL";
				case GameServerOfflineEventType.Disconnect:
					return "DISCONNECT";
				case GameServerOfflineEventType.SendTransaction:
					return "SEND_TRANSACTION";
				case GameServerOfflineEventType.TransactionResult:
					return "TRANSACTION_RESULT";
				case GameServerOfflineEventType.ProgressStart:
					return "PROGRESS_START";
				case GameServerOfflineEventType.ProgressFinish:
					return "PROGRESS_FINISH";
				case GameServerOfflineEventType.ProductMovements:
					return "PRODUCT_MOVEMENTS";
				default:
					throw new System.NotSupportedException("Not supported event type " + eventType);
			}
		}

		// Builds the lookup on each call and maps name to index to enum: "SET_LEVEL" gives 1,
		// which gives SetLevel. A null, unknown or differently cased string such as "set_level"
		// throws.
		set
		{
			Dictionary<string, int> index;
			if (value != null && (index = new Dictionary<string, int>(8)
			{
				{ "CONNECT", 0 },
				{ "SET_LEVEL", 1 },
				{ "DISCONNECT", 2 },
				{ "SEND_TRANSACTION", 3 },
				{ "TRANSACTION_RESULT", 4 },
				{ "PROGRESS_START", 5 },
				{ "PROGRESS_FINISH", 6 },
				{ "PRODUCT_MOVEMENTS", 7 },
			}).TryGetValue(value, out int i))
				switch (i)
				{
					case 0:
						eventType = GameServerOfflineEventType.Connect;
						break;
					case 1:
						eventType = GameServerOfflineEventType.SetLevel;
						break;
					case 2:
						eventType = GameServerOfflineEventType.Disconnect;
						break;
					case 3:
						eventType = GameServerOfflineEventType.SendTransaction;
						break;
					case 4:
						eventType = GameServerOfflineEventType.TransactionResult;
						break;
					case 5:
						eventType = GameServerOfflineEventType.ProgressStart;
						break;
					case 6:
						eventType = GameServerOfflineEventType.ProgressFinish;
						break;
					case 7:
						eventType = GameServerOfflineEventType.ProductMovements;
						break;
				}
			else
			{
				throw new System.NotSupportedException("Not supported event type " + value);
			}
		}
	}
	[DataMember(Name = "level")]
	public int level;
	[DataMember(Name = "coins")]
	public int coins;
	[DataMember(Name = "keys")]
	public int keys;
	[DataMember(Name = "materials")]
	public int materials;
	[DataMember(Name = "booster_hammer")]
	public int booster_hammer;
	[DataMember(Name = "booster_two_bombs")]
	public int booster_two_bombs;
	[DataMember(Name = "booster_lightning")]
	public int booster_lightning;
	[DataMember(Name = "booster_dynamite_and_lightning")]
	public int booster_dynamite_and_lightning;
	[DataMember(Name = "lives")]
	public int lives;
	[DataMember(Name = "time")]
	public long time;
	[DataMember(Name = "online")]
	public bool online;
	/// <summary>
	/// Optional extra data; null when the constructor gets none.
	/// </summary>
	[DataMember(Name = "rest")]
	public Dictionary<string, object> rest;
	/// <summary>
	/// Not a DataMember and never sent. It only tracks where the event is in the pack's send cycle.
	/// </summary>
	public GameServerOfflineEventStatus Status { get; set; }

	public GameServerOfflineEvent() { }

	/// <summary>
	/// Reads progress from StorageController when the event is built, so it records the state at
	/// creation, not at sending. Stars go into keys. A customTime of 0 means the current time in
	/// milliseconds, so a time of exactly 0 cannot be passed in.
	/// </summary>
	public GameServerOfflineEvent(GameServerOfflineEventType pEventType, bool isOnlineEvent, long customTime = 0, Dictionary<string, object> pRest = null)
	{
		eventType = pEventType;
		level = Assets.Scripts.Core.StorageController.Instance.Progress.Match3Level;
		keys = Assets.Scripts.Core.StorageController.Instance.Progress.Stars;
		coins = Assets.Scripts.Core.StorageController.Instance.Progress.Coins;
		lives = Assets.Scripts.Core.StorageController.Instance.Progress.Hearts;
		materials = Assets.Scripts.Core.StorageController.Instance.Progress.Materials;

		booster_hammer = Assets.Scripts.Core.StorageController.Instance.Progress.GetBooster(BoosterType.Hammer);
		booster_two_bombs = Assets.Scripts.Core.StorageController.Instance.Progress.GetBooster(BoosterType.TwoBombs);
		booster_lightning = Assets.Scripts.Core.StorageController.Instance.Progress.GetBooster(BoosterType.Lightning);
		booster_dynamite_and_lightning = Assets.Scripts.Core.StorageController.Instance.Progress.GetBooster(BoosterType.DynamiteAndLightning);

		time = customTime == 0 ? DateTimeUtils.GetCurrentTimeInMs() : customTime;
		online = isOnlineEvent;
		rest = pRest;
	}
}

[System.Serializable]
[DataContract]
public class GameServerOfflineEventsPack : IGameServerCredentials
{
	/// <summary>
	/// Идентификатор сессии. Если указан UNAUTH или не указан - используем авторизацию через токен. Иначе - идентификатор сессии, присланный при авторизации.
	/// </summary>
	[DataMember(Name = "sid")]
	private string _sessionId;
	/// <summary>
	/// Used by IsAuthorized and GetAuthorizationString.
	/// </summary>
	public string SessionId { get { return _sessionId; } set { _sessionId = value; } }

	[DataMember(Name = "list")]
	private List<GameServerOfflineEvent> _list = new List<GameServerOfflineEvent>();

	public List<GameServerOfflineEvent> List
	{
		get { return _list; }
	}

	public bool IsEmpty
	{
		get { return _list.Count == 0; }
	}

	public GameServerOfflineEventsPack() { }

	public GameServerOfflineEventsPack(string sessionId)
	{
		_sessionId = sessionId;
	}

	/// <summary>
	/// The new event keeps the default Status. If a send is already in flight, the event is not
	/// marked Sent, so it survives RemoveSentEvents and goes out with the next SendAll.
	/// </summary>
	public void AddEvent(GameServerOfflineEventType type, bool isOnlineEvent, long customTime = 0, Dictionary<string, object> rest = null)
	{
		var evt = new GameServerOfflineEvent(type, isOnlineEvent, customTime, rest);
		_list.Add(evt);
	}

	/// <summary>
	/// Сбрасывает статус "Отправлен" в "Ожидает отправки", используется после неудачной отправки события.
	/// </summary>
	public void ResetSentEvents()
	{
		_list.ForEach(x =>
		{
			if (x.Status == GameServerOfflineEventStatus.Sent)
				x.Status = GameServerOfflineEventStatus.Waiting;
		});
	}

	/// <summary>
	/// Удаляет отправленные события, используется после успешной отправки.
	/// </summary>
	public void RemoveSentEvents()
	{
		_list.RemoveAll(x => x.Status == GameServerOfflineEventStatus.Sent);
	}

	/// <summary>
	/// Отправляет на сервер все накопившиеся события.
	/// </summary>
	public void SendAll()
	{
		// Returns early when the list is empty or an earlier send is still pending, which is shown
		// by any event marked Sent.
		if (_list.Count == 0)
			return;

		if (_list.Any(x => x.Status == GameServerOfflineEventStatus.Sent))
			return;

		// mark events "sent"
		_list.ForEach(x => x.Status = GameServerOfflineEventStatus.Sent);

		// Ok and GameError both drop the sent events, so a game error is not resent. ServerError
		// sets them back to Waiting for the next SendAll.
		GameServer.Instance.TrackOfflineEvent(this, (status) =>
		{
			switch (status)
			{
				case GameServerResponseStatus.Ok:
				case GameServerResponseStatus.GameError:
					RemoveSentEvents();
					break;
				case GameServerResponseStatus.ServerError:
					ResetSentEvents();
					break;
			}
		});
	}

	#region IGameServerCredentials implementation

	/// <summary>
	/// Only session auth is supported. It needs a non-empty id other than "UNAUTH"; any other auth
	/// type throws.
	/// </summary>
	public bool IsAuthorized(GameServerAuthType authType)
	{
		if (authType == GameServerAuthType.Session)
		{
			return !string.IsNullOrEmpty(_sessionId) && !"UNAUTH".Equals(_sessionId);
		}
		throw new System.NotImplementedException("Auth not implemented");
	}

	/// <summary>
	/// An id of "abc" gives "Session abc". Other auth types throw.
	/// </summary>
	public string GetAuthorizationString(GameServerAuthType authType)
	{
		if (authType == GameServerAuthType.Session)
			return ConstantsNetwork.SESSION_AUTH + " " + _sessionId;
		throw new System.NotImplementedException("Auth not implemented");
	}

	#endregion
}

[DataContract]
public class OfflineEventsPackDTO
{
	[DataMember(Name = "actions")]
	public List<GameServerOfflineEvent> actions;
	[DataMember(Name = "time")]
	public long time;
	[DataMember(Name = "version")]
	public int version;

	/// <summary>
	/// time is taken when the DTO is built, not when the events happened; each event keeps its own
	/// time.
	/// </summary>
	public OfflineEventsPackDTO(List<GameServerOfflineEvent> list)
	{
		actions = list;
		time = DateTimeUtils.GetCurrentTimeInMs();
		version = ConstantsNetwork.TRACK_OFFLINE_VERSION;
	}
}

#endregion

#region response

[System.Serializable]
public class SessionsDTO
{
	public List<GameServerOfflineEventsPack> Packs;
	public string BreakSid;
	public GameServerOfflineEvent BreakEvent;
}

[System.Serializable]
public class TrackOfflineEventResponseDTO
{
	public string session;
}
#endregion
