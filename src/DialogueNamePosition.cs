/// <summary>
/// Side on which a dialogue name is placed, left or right.
/// </summary>
public enum DialogueNamePosition
{
    Left,
    Right
}
