/// <summary>
/// Event payloads: an empty base type, a mail id, and old and new value pairs.
/// </summary>
public class GameEventArgs
{
}

public class MailEventArgs : GameEventArgs
{
    public string MailId { get; set; }
}

public class ValueChangedArgs<T> : GameEventArgs
{
    public T Old { get; set; }
    public T New { get; set; }
}
