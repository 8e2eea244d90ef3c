public enum GameServerAuthType
{
    Device,
    Facebook,
    Bearer,
    Session
}
