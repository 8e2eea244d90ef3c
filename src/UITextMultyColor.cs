/*
 * Builds a rich-text string with two differently colored parts by putting a color tag before each
 * part's text.
 */
using System.Collections.Generic;

public static class UITextMultyColor
{
	public const string COLOR_BROWN_KEY = "#E5E5E5FF";

	public const string COLOR_RED_KEY = "#FF0000";

	public const string COLOR_LIGHT_RED_KEY = "#FFFFFFFF";

	public static string GetStringWithColorKeys(KeyValuePair<string, string> firstPartData, KeyValuePair<string, string> secondPartData)
	{
		return GetTagFromColor(firstPartData.Value) + firstPartData.Key + GetTagFromColor(secondPartData.Value) + secondPartData.Key;
	}

	private static string GetTagFromColor(string color)
	{
		// Fills in the placeholder word, so "#FF0000" gives "<color=#FF0000>".
		string text = "<color=key>";
		return text.Replace("key", color);
	}
}
