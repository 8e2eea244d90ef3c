/*
 * Sets a text element's font to the asset listed for the current language, or to defaultFontAsset
 * when that language has no entry.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System.Linq;

public class TextStyleLocalizedFontAsset : TextStyleBase
{
    public TMP_FontAsset defaultFontAsset;
    
    public List<LanguageFontAsset> languageFontAssets;
    
    [NonSerialized]
    private Dictionary<LanguageCode, LanguageFontAsset> _dict = null;

    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.font = GetFontAssetByLanguageCode(Language.CurrentLanguage());
    }

    private TMP_FontAsset GetFontAssetByLanguageCode(LanguageCode languageCode)
    {
        if (_dict == null)
        {
            // Each language code may appear only once, since ToDictionary throws on duplicate
            // keys.
            _dict = languageFontAssets.ToDictionary(x => x.languageCode);    
        }
        return !_dict.ContainsKey(languageCode) ? defaultFontAsset : _dict[languageCode].fontAsset;
    }
    
    [Serializable]
    public struct LanguageFontAsset
    {
        public LanguageCode languageCode;
        public TMP_FontAsset fontAsset;
    }
}
