/// <summary>
/// What a rewarded video is watched for; AdvertisementSettings holds one entry (reward and cooldown)
/// per value, in this order. OnScene is the garden's advertisement building and business slots,
/// LevelFail the video offered after a lost level, ExtraLife the video that gives a life.
/// </summary>
public enum PlayType
{
    OnScene,
    LevelFail,
    ExtraLife
}
