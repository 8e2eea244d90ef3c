/*
 * Text helpers for dialogues, mails and timers. Dialogue and mail texts may name what the player
 * typed in (see ActionSetUserString and GameController.SetUserInput) with {key} placeholders,
 * which are replaced by the stored values.
 */
using System;
using System.Collections.Generic;

public static class TextUtils
{
	public static string ReplaceDialogueTextByUserInput(string text)
	{
		if (string.IsNullOrEmpty(text) || !MonoSingleton<GameController>.HasInstance)
		{
			return text;
		}

		List<UserData.UserInput> userInputs = MonoSingleton<GameController>.Instance.GetUserInputDict();
		if (userInputs == null)
		{
			return text;
		}

		foreach (UserData.UserInput userInput in userInputs)
		{
			if (!string.IsNullOrEmpty(userInput.key))
			{
				text = text.Replace("{" + userInput.key + "}", userInput.name);
			}
		}

		return text;
	}

	/// <summary>
	/// "HH:MM:SS" from one hour up, "MM:SS" below it; 3725 gives "01:02:05", 125 gives "02:05".
	/// </summary>
	public static string SecondsToText(int seconds)
	{
		TimeSpan timeSpan = TimeSpan.FromSeconds(Math.Max(0, seconds));
		int hours = (int)timeSpan.TotalHours;
		return hours > 0
			? string.Format("{0:00}:{1:00}:{2:00}", hours, timeSpan.Minutes, timeSpan.Seconds)
			: string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
	}
}
