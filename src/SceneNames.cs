/*
 * Names of the scenes the game loads by name: the garden city and the match-3 level scene.
 */
public static class SceneNames
{
	public const string CityMajor = "CityMajor";

	public const string Match3Scene = "Match3Scene";
}
