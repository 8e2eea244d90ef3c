/// <summary>
/// Provider for advertisement
/// </summary>
public enum AdvertisementSource
{
    UnityAds,
    Supersonic,
}
