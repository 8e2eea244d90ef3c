/// <summary>
/// Settings for an input popup: a text, a character limit and an initial value.
/// </summary>
public class UserInputPopupParameters
{
    public string Text { get; set; }

    public int CharacterLimit { get; set; }

    public string InitialValue { get; set; }
}
