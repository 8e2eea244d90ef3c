/// <summary>
/// Where a special offer may show. The offer data names one or more of these (comma separated, as
/// Enum.Parse reads flags), and an offer is available on a location when the flags share a bit.
/// </summary>
[System.Flags]
public enum SpecialOfferLocation
{
    Default = 1,
    NoLives = 2,
    DefaultOrNoLives = Default | NoLives,
    Bank = 4,
    BankBoosters = 8
}
