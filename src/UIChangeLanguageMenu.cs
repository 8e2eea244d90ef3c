/*
 * Builds one toggle button per language, copied from a template, in reverse filter order. Each
 * button calls SwitchLanguage with its index, which switches the language and then calls
 * OnLanguageSwitch on every found component implementing ILocalize.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIChangeLanguageMenu : MonoBehaviour {

    public UILanguageButton languageBtnTmplate;

    private List<string> _languages;

	LanguageIconSettings settings;

	// Use this for initialization
	void Start () {
        // The new list copies the filter, so reversing it leaves Language.languageFilter
        // unchanged.
        _languages = new List<string>(Language.languageFilter);
        _languages.Reverse();

		if(!settings)
		{
			settings = ResourceManager.GetLanguageIconSettings();
		}

        CreateButtons();
    }

    void CreateButtons()
    {
        var index = 0;
        foreach (var language in _languages)
        {
            var languageBtn = this.InstantiateClone(languageBtnTmplate);
			// Underscores display as spaces: "A_B" is shown as "A B".
			if(language.Contains("_"))
			{
				languageBtn.text.text = language.Replace("_"," ");
			}
			else
			{
				languageBtn.text.text = language;
			}
			// The icon is matched by comparing each code's string form with the language name.
			languageBtn.icon.sprite = settings.icons.Find(x => x.code.ToString() == language).icon;
			// A per-iteration copy gives each click handler its own index rather than the final
			// loop value.
			var i = index;
			languageBtn.button.onClick.AddListener(() => { SwitchLanguage(i); });
            if (language == Language.CurrentLanguage().ToString())
            {
                languageBtn.toggle.isOn = true;
            }
            index++;
        }
        // The template is hidden after cloning so only the generated buttons show.
        languageBtnTmplate.gameObject.SetActive(false);
    }

    public void SwitchLanguage(int languageIndex)
    {
        Language.SwitchLanguage(_languages[languageIndex]);
        // FindObjectsOfType returns only active objects, so inactive localized components are not
        // notified here.
        var sceneObjects = FindObjectsOfType<Component>();
        foreach (var obj in sceneObjects)
        {
            var t = obj as ILocalize;
            if (t != null)
            {
                t.OnLanguageSwitch();
            }
        }
    }

    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }
}
