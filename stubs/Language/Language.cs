// Stand-in for the localization plugin's Language / LanguageCode: Language.Get(key, sheet), Has(key, sheet),
// CurrentLanguage(), SwitchLanguage(code or name), languageFilter (the languages there are files for).
//
// Each language is one file, read with UnityEngine.Resources.Load<TextAsset>("Languages/<CODE>")
// (src/Resources/Languages/EN.xml for English), in this plain XML form:
//
//   <language>
//     <sheet name="Common">
//       <entry name="SettingsWindow.ChangeName">Change name</entry>
//     </sheet>
//   </language>
//
// A key that is missing from the sheet (or a sheet that is missing) reads as the key itself. The language
// chosen last is kept in PlayerPrefs ("Language.Current") and taken again at the next start; otherwise EN
// when there is an EN file, else the first language that has a file. Runner.Reset forgets the loaded text.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.StandIn;

// Serialized as numbers (JsonUtility writes enums as numbers): the values below are fixed.
public enum LanguageCode
{
    N = 0,
    EN = 1,
    RU = 2,
    DE = 3,
    FR = 4,
    ES = 5,
    IT = 6,
    PT = 7,
    PT_BR = 8,
    NL = 9,
    PL = 10,
    TR = 11,
    UK = 12,
    JA = 13,
    KO = 14,
    ZH_CN = 15,
    ZH_TW = 16
}

public static class Language
{
    private const string FolderPath = "Languages/";
    private const string PrefsKey = "Language.Current";

    private static List<string> _languageFilter;
    private static LanguageCode _current = LanguageCode.N;
    private static Dictionary<string, Dictionary<string, string>> _sheets;

    static Language()
    {
        Runner.Resetting += Forget;
    }

    /// <summary>The codes (LanguageCode names) of the languages that have a file.</summary>
    public static List<string> languageFilter
    {
        get
        {
            if (_languageFilter == null)
            {
                _languageFilter = new List<string>();
                foreach (LanguageCode code in Enum.GetValues(typeof(LanguageCode)))
                {
                    if (code != LanguageCode.N && LoadFile(code) != null)
                        _languageFilter.Add(code.ToString());
                }
            }
            return _languageFilter;
        }
    }

    public static LanguageCode CurrentLanguage()
    {
        EnsureLoaded();
        return _current;
    }

    public static void SwitchLanguage(LanguageCode code)
    {
        if (code == LanguageCode.N || !languageFilter.Contains(code.ToString()))
        {
            Debug.LogWarning("Language: no language file for " + code);
            return;
        }
        _current = code;
        _sheets = Read(code);
        PlayerPrefs.SetString(PrefsKey, code.ToString());
    }

    public static void SwitchLanguage(string langCode)
    {
        LanguageCode code;
        if (TryParse(langCode, out code))
            SwitchLanguage(code);
        else
            Debug.LogWarning("Language: unknown language " + langCode);
    }

    public static string Get(string key, string sheetTitle)
    {
        string text;
        if (TryGet(key, sheetTitle, out text))
            return text;
        return key;
    }

    public static bool Has(string key, string sheetTitle)
    {
        string text;
        return TryGet(key, sheetTitle, out text);
    }

    private static bool TryGet(string key, string sheetTitle, out string text)
    {
        text = null;
        EnsureLoaded();
        Dictionary<string, string> sheet;
        if (key == null || sheetTitle == null || !_sheets.TryGetValue(sheetTitle, out sheet))
            return false;
        return sheet.TryGetValue(key, out text);
    }

    private static void EnsureLoaded()
    {
        if (_sheets != null)
            return;
        LanguageCode code;
        if (!TryParse(PlayerPrefs.GetString(PrefsKey, ""), out code) || !languageFilter.Contains(code.ToString()))
        {
            if (languageFilter.Contains(LanguageCode.EN.ToString()))
                code = LanguageCode.EN;
            else if (languageFilter.Count > 0)
                TryParse(languageFilter[0], out code);
            else
                code = LanguageCode.EN;
        }
        _current = code;
        _sheets = Read(code);
    }

    private static bool TryParse(string name, out LanguageCode code)
    {
        code = LanguageCode.N;
        if (string.IsNullOrEmpty(name))
            return false;
        return Enum.TryParse(name.Trim().Replace('-', '_'), true, out code) && Enum.IsDefined(typeof(LanguageCode), code);
    }

    private static TextAsset LoadFile(LanguageCode code)
    {
        return Resources.Load<TextAsset>(FolderPath + code);
    }

    private static Dictionary<string, Dictionary<string, string>> Read(LanguageCode code)
    {
        var sheets = new Dictionary<string, Dictionary<string, string>>();
        TextAsset file = LoadFile(code);
        if (file == null)
        {
            Debug.LogWarning("Language: no language file Resources/" + FolderPath + code);
            return sheets;
        }
        XElement root = XDocument.Parse(file.text).Root;
        foreach (XElement sheetElement in root.Elements("sheet"))
        {
            string sheetName = (string)sheetElement.Attribute("name") ?? "";
            Dictionary<string, string> sheet;
            if (!sheets.TryGetValue(sheetName, out sheet))
            {
                sheet = new Dictionary<string, string>();
                sheets[sheetName] = sheet;
            }
            foreach (XElement entry in sheetElement.Elements("entry"))
            {
                string key = (string)entry.Attribute("name");
                if (key != null)
                    sheet[key] = entry.Value;
            }
        }
        return sheets;
    }

    private static void Forget()
    {
        _languageFilter = null;
        _sheets = null;
        _current = LanguageCode.N;
    }
}
