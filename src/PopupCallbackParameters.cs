/// <summary>
/// Result passed to a popup's CloseWindow: the kind of callback plus optional custom data.
/// </summary>
public struct PopupCallbackParameters
{
	public PopupCallbackType CallbackType { get; set; }

	public object CustomData { get; set; }
}
