/*
 * Applies the style list for the current language, or defaultTextStyles when that language has no
 * entry, and skips null entries. The language lookup dictionary is built from languageTextStyles
 * on first use. It is not serialized, so it is rebuilt after each load but not when the list
 * changes later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TextStyleLocalized : TextStyleBase
{	
	[Serializable]
	public struct LanguageTextStyles
	{
		public LanguageCode languageCode;
		public TextStyleBase[] textStyles;
	}

	public TextStyleBase[] defaultTextStyles;

	public List<LanguageTextStyles> languageTextStyles;
	
	[NonSerialized]
	Dictionary<LanguageCode, LanguageTextStyles> _dict;
	
	public override void ApplyStyle(TMPro.TMP_Text textElement)
	{
		TextStyleBase[] styles = GetTextStylesByLanguageCode(Language.CurrentLanguage());
		for (int i = 0; i < styles.Length; i++)
		{
			if (styles[i] == null)
			{
				continue;
			}
			
			styles[i].ApplyStyle(textElement);
		}	
	}

	TextStyleBase[] GetTextStylesByLanguageCode(LanguageCode languageCode)
	{
		if (_dict == null)
		{
			_dict = new Dictionary<LanguageCode, LanguageTextStyles>();
			for (int i = 0; i < languageTextStyles.Count; i++)
			{
				LanguageTextStyles languageTextStyle = languageTextStyles[i];
				// Two entries with the same language code make Add throw when the dictionary is
				// built.
				_dict.Add(languageTextStyle.languageCode, languageTextStyle);
			}
		}

		return _dict.ContainsKey(languageCode) ? _dict[languageCode].textStyles : defaultTextStyles;
	}
}
