/// <summary>
/// Where the saves conflict resolver stands: nothing to resolve yet, resolving on start, on a
/// save mismatch reported by the server, or when the connection came back; or done.
/// </summary>
public enum ResolveStatus
{
    NotResolved,
    ResolvingSaves,
    ResolvingSavesOnMismatch,
    ResolvingSavesOnInternetBecameAvailable,
    Resolved
}
