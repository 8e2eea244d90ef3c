/// <summary>
/// Contract for a loading screen's animation texts, its progress value and its progress label.
/// </summary>
public abstract class BaseLoadingMode
{
	public abstract string GetLoadingStartAnimationText();

	public abstract string GetLoadingEndAnimationText();

	public abstract float GetProgressValue();

	public abstract string GetProgressText();
}
