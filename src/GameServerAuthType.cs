/// <summary>
/// Authorization kinds; the lowercase passport and facebook names alias Bearer and Facebook.
/// </summary>
public enum GameServerAuthType
{
    Device,
    Facebook,
    Bearer,
    Session,
    passport = Bearer,
    facebook = Facebook
}
