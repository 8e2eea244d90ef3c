using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The settings window as its prefab holds it (UI/Windows/Settings): the music, sound and push toggles, the hidden
// language menu with its button template, and the copy-id popup it opens, which closes itself after a few seconds.
public static class SettingsWindow
{
    public static void Register()
    {
        Resources.RegisterPrefab("UI/Windows/Settings", Settings);
        Resources.RegisterPrefab("UI/Windows/CopyIDPopup", () =>
        {
            GameObject prefab = GardenScenes.WindowPrefab("CopyIDPopup", typeof(UICopyIDPopup));
            prefab.GetComponent<UICopyIDPopup>().timeToClose = 3f;
            return prefab;
        });
    }

    private static GameObject Settings()
    {
        GameObject prefab = GardenScenes.WindowPrefab("Settings", typeof(UISettingsWindow));
        UISettingsWindow window = prefab.GetComponent<UISettingsWindow>();
        window.languageMenu.SetActive(false);
        UIChangeLanguageMenu menu = window.languageMenu.AddComponent<UIChangeLanguageMenu>();
        GameObject button = new GameObject("LanguageButton");
        button.transform.SetParent(window.languageMenu.transform, false);
        menu.languageBtnTmplate = button.AddComponent<UILanguageButton>();
        menu.languageBtnTmplate.button = button.AddComponent<Button>();
        Blanks.Fill(button);
        return prefab;
    }
}
