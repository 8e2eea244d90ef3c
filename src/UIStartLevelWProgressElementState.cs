/*
 * State of one level mark on the start-level progress strip: the level to play now, a level not
 * reached yet, or a level already passed.
 */
public enum UIStartLevelWProgressElementState
{
	Current,
	NotPassed,
	Passed
}
