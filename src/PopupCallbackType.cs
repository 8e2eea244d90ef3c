/*
 * The answer a popup reports to its caller's callback: Accepted for the confirming button (and
 * for a plain close with default parameters), Denied for refusing, closing or Escape.
 */
public enum PopupCallbackType
{
	Accepted,
	Denied
}
