/// <summary>
/// How a saves conflict ended: the local saves stay (and are uploaded), or the server's saves
/// replace them.
/// </summary>
public enum ResolveResult
{
    KeepLocalSaves,
    GetServerSaves
}
