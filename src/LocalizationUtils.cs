/*
 * Plural forms of localized texts. A text with plural forms is stored under its base key with a
 * suffix per form: "_one", "_few", "_many". Russian, Ukrainian and Polish choose among the three
 * by the last digits of the count; other languages use "_one" for 1 and "_many" otherwise. A form
 * missing from the sheet falls back to "_many" and then to the base key itself.
 */
public static class LocalizationUtils
{
	public static string GetPluralizedKey(string key, string sheet, int count)
	{
		string formKey = key + GetPluralSuffix(count);
		if (Language.Has(formKey, sheet))
		{
			return formKey;
		}

		string manyKey = key + "_many";
		if (Language.Has(manyKey, sheet))
		{
			return manyKey;
		}

		return key;
	}

	public static string GetPluralized(string key, string sheet, int count)
	{
		return Language.Get(GetPluralizedKey(key, sheet, count), sheet);
	}

	private static string GetPluralSuffix(int count)
	{
		int n = count < 0 ? -count : count;
		LanguageCode language = Language.CurrentLanguage();
		if (language != LanguageCode.RU && language != LanguageCode.UK && language != LanguageCode.PL)
		{
			return n == 1 ? "_one" : "_many";
		}

		int lastTwo = n % 100;
		int last = n % 10;
		if (n == 1 || (last == 1 && lastTwo != 11 && language != LanguageCode.PL))
		{
			return "_one";
		}

		if (last >= 2 && last <= 4 && (lastTwo < 12 || lastTwo > 14))
		{
			return "_few";
		}

		return "_many";
	}
}
