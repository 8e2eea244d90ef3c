/*
 * Wraps the common fields of a server reply and turns its raw status string into an enum: "ok"
 * maps to Ok, "WWWerror" maps to ServerError, and anything else, null included, maps to GameError.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseServerResponce 
{
	[SerializeField] protected string status;
	public int code;
	public string gameErrorMessage;

	public GameServerResponseStatus Status
	{
		get
		{
			if ("ok".Equals(status)) {
				return GameServerResponseStatus.Ok;
			}
			else if ("WWWerror".Equals(status)) {
				return GameServerResponseStatus.ServerError;
			}
			return GameServerResponseStatus.GameError;
		}
	}

	/// <summary>
	/// GameServerAPI uses this to mark a reply it builds itself after a transport failure.
	/// </summary>
	public void SetStatus(string serverStatus)
	{
		status = serverStatus;
	}
}


[Serializable]
public class GameServerResponse<T> : BaseServerResponce
{
	public T data;
}

[Serializable]
public class GameServerResponse : GameServerResponse<string>
{

}
