/// <summary>
/// Save merge behaviour options; AutoMerge is an alias with the same value as KeepLocalSaves.
/// </summary>
public enum AutoMergeBehaviour
{
    KeepLocalSaves,
    GetServerSaves,
    Disabled,
    AutoMerge = KeepLocalSaves
}
