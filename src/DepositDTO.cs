using System;

/// <summary>
/// Body of the track.deposit request by which the game server validates a store purchase: the
/// store receipt and platform, the price paid (amount in the iso currency), the coins the product
/// gives and the player's level. Sent as JSON with these field names.
/// </summary>
[Serializable]
public class DepositDTO
{
    public int level;
    public string platform;
    public string receipt;
    public int gold;
    public string iso;
    public float amount;
}
