/// <summary>
/// One Facebook payment by its payment id, and how far its consumption has gone (client, waiting
/// for the server, server).
/// </summary>
public class FBPayment
{
    public string Id { get; private set; }

    public FBPaymentStatus Status { get; set; }

    public FBPayment(string id)
    {
        Id = id;
        Status = FBPaymentStatus.NotConsumed;
    }
}
