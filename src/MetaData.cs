/// <summary>
/// What is known of one purchase transaction: the price as the store shows it and its currency,
/// and the game's own and the store's transaction ids.
/// </summary>
public class MetaData
{
    public string localizedPrice;
    public string currencyCode;
    public string internalTxnId;
    public string externalTxnId;
}
