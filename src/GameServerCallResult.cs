/// <summary>
/// Enums that describe offline server events and the data type and status of server responses.
/// </summary>
public enum GameServerOfflineEventStatus
{
    Waiting,
    Sent
}

public enum GameServerOfflineEventType
{
    Connect,
    SetLevel,
    Disconnect,
    SendTransaction,
    TransactionResult,
    ProgressStart,
    ProgressFinish,
    ProductMovements
}

public enum GameServerResponseDataType
{
    Empty,
    JSONClass,
    JSONArray,
    String
}

/// <summary>
/// Ok is 2, so the default value, 0, is ServerError.
/// </summary>
public enum GameServerResponseStatus
{
    ServerError,
    GameError,
    Ok
}
