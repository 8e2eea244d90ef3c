/// <summary>
/// Contravariant in TArgs, so a handler taking GameEventArgs fits a delegate for any derived args
/// type.
/// </summary>
public delegate void GameEventDelegate<in TArgs>(TArgs args)
    where TArgs : GameEventArgs;
