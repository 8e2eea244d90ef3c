/*
 * How a UI element or window changes between shown and hidden: Default animates from where it is,
 * Force jumps to the start of the animation and plays it again, Immediate jumps to the end without
 * animating.
 */
public enum UIAnimationMode
{
	Default,
	Immediate,
	Force
}
