public delegate void GameServerCallback(GameServerResponse response);

/// <summary>
/// Server will return any data it likes
/// </summary>
public delegate void GameServerDataCallback<T>(GameServerResponseStatus status, T data);
