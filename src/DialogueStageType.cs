/// <summary>
/// Dialogue stage kind; None is 0, and so it is the default value.
/// </summary>
public enum DialogueStageType
{
    None,
    Show,
    Hide
}
