/// <summary>
/// Dialogue object actions; VisibilityToTrue shares the value of Show, 0.
/// </summary>
public enum DialogueObjectActionType
{
    Show,
    Hide,
    MakeActive,
    MakePassive,
    VisibilityToTrue = Show
}
