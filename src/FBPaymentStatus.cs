/// <summary>
/// Payment consumption states, declared in order from not consumed to consumed on the server.
/// </summary>
public enum FBPaymentStatus
{
    NotConsumed,
    ConsumedOnClient,
    WaitingForServer,
    ConsumedOnServer
}
