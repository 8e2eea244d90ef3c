public enum AccountLinkingState
{
    NotLinked,
    Linking,
    Linked
}
