/*
 * Sets up the start screen. On creation it writes a version line and shows the cheat button only
 * in debug builds. Pressing start plays the button's "select" tween, and StartGame, which hands
 * off to the scene loader, is a separate call.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIStartScreenWindow : UIBaseWindow
{
    public GameObject ResetButton;
    public GameObject CheatButton;
    public GameObject StartButton;
    public GameObject FacebookButton;
    public GameObject GameName;
    public GameObject Loading;
    public Toggle EnableLogs;

    public TMPro.TMP_Text versionTextElement;

    public void OnStartButtonClick()
    {
        StartButton.GetComponent<DOTweenAnimation>().DOPlayById("select");
    }

    public void StartGame()
    {
        SceneLoader.Instance.StartGame();
    }

    protected override void CreateWindow()
    {
        base.CreateWindow();
        versionTextElement.text = GetVersionText();
        CheatButton.SetActive(false);
        if (Debug.isDebugBuild)
        {
            CheatButton.SetActive(true);
        }
    }

    private string GetVersionText()
    {
        var bver = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        // The line reads the application version, then the Android version code in parentheses,
        // then "bv=" and the bundle version.
        return string.Format("{0} ({1}) bv={2}", Application.version, ResourceManager.GetGeneralSettings().androidVersionCode, bver);
    }
}
