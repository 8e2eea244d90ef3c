/*
 * Marker for the models handed to business UI elements through IUIBussinessElement.SetModel; each
 * element casts it back to its own data class.
 */
public interface IUIBusinessData
{
}
