/// <summary>
/// Implemented by objects that react when the language switches.
/// </summary>
public interface ILocalize
{
	void OnLanguageSwitch();
}
