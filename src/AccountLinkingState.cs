/// <summary>
/// Account linking states; Unlinked is an alias with the same value as NotLinked.
/// </summary>
public enum AccountLinkingState
{
    NotLinked,
    Linking,
    Linked,
    Unlinked = NotLinked
}
