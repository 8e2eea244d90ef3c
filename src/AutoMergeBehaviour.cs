public enum AutoMergeBehaviour
{
    KeepLocalSaves,
    GetServerSaves,
    Disabled
}
