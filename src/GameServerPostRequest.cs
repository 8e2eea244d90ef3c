/*
 * Holds one call's path, body and typed reply callback.
 */
using System;

[Serializable]
public class GameServerPostRequest<T1, T2> where T2 : BaseServerResponce, new()
{
	public string path;
	public System.Action<T2> callback; 
	public T1 postData;
}
