/// <summary>
/// A Facebook friend listed in the friends popups: the friend's profile, keyed by its id.
/// </summary>
public class Friend
{
    public FacebookActions.FriendInfo UserInfo;
    public string Key;
}
