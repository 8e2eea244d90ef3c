/*
 * Loading window that animates a localized loading word with cycling dots and drives a progress
 * bar from whichever BaseLoadingMode is current. Opening the window starts the dot tween and a
 * UIUpdater that polls UpdateProgressBar. ChangeLoadingMode swaps the mode and restarts polling
 * while the window is visible. Closing stops both and tweens the bar to full. Every window state
 * change also tells the GameController whether the window is closed.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISceneLoadingScreen : UIBaseWindow
{
    public enum LoadingMode
    {
        Default,
        Resources,
        Locations
    };

    public float startDelay;

    public TMP_Text firstTextElement;
    public TMP_Text lastTextElement;
    public TMP_Text versions;

    public GameObject progress;

    public Slider progressBar;
    public UIUpdater progressBarUpdater;

    public TMP_Text hintTextElement;
    public string[] hintTextKeys;

    private Tween _loadingTextTween;

    private BaseLoadingMode _currentLoadingMode;

    /// <summary>
    /// One shared instance per mode, so ChangeLoadingMode can compare by reference and skip a
    /// switch to the mode already in use.
    /// </summary>
    private Dictionary<LoadingMode, BaseLoadingMode> _loadingModes = new Dictionary<LoadingMode, BaseLoadingMode>()
    {
        {LoadingMode.Default, new DefaultLoadingMode()},
        {LoadingMode.Resources, new ResourcesLoadingMode()},
        {LoadingMode.Locations, new LocationsLoadingMode()}
    };

    private static float doValueDuration = 0.5f;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        // Starts on Default so the first open already has a mode to query.
        _currentLoadingMode = _loadingModes[LoadingMode.Default];
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.Pages);

        AnimateLoadingText();

        progressBarUpdater.StartUpdater(UpdateProgressBar, 0f);

        GeneralSettings settings = ResourceManager.GetGeneralSettings();
        versions.text = settings.GetVersionText();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        KillLoadingTween();
        HideRandomHintText();

        progressBarUpdater.StopUpdater();
        // Polling stops before the final tween so no later update pulls the bar back below full.
        progressBar.DOValue(1f, doValueDuration);
    }

    public override void SwitchState(WindowState state)
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            // Passes true only for Closed; the HasInstance check keeps this from touching a
            // GameController that does not exist.
            MonoSingleton<GameController>.Instance.SetLoadingState(state == WindowState.Closed);
        }

        base.SwitchState(state);
    }

    public void ChangeLoadingMode(LoadingMode loadingMode)
    {
        BaseLoadingMode newLoadingMode = _loadingModes[loadingMode];
        if (_currentLoadingMode != newLoadingMode)
        {
            _currentLoadingMode = newLoadingMode;

            if (IsWindowVisible())
            {
                // While visible only the word is replaced here; restarting the updater makes the
                // next poll read the new mode.
                firstTextElement.text = _currentLoadingMode.GetLoadingEndAnimationText();
                progressBarUpdater.StartUpdater(UpdateProgressBar, 0f);
            }
        }
    }
    
    public void ShowRandomHintText()
    {
        string hintTextKey = hintTextKeys[Random.Range(0, hintTextKeys.Length)];
        string hintText = Language.Get(hintTextKey, "Common");
    }

    public void HideRandomHintText()
    {
    }
    
    private void UpdateProgressBar()
    {
        float value = _currentLoadingMode.GetProgressValue();

        // Rising values animate over doValueDuration; an equal or lower value snaps at once, so a
        // bar at 0.8 switched to a mode reporting 0.1 jumps straight to 0.1.
        if (progressBar.value < value)
        {
            progressBar.DOValue(value, doValueDuration);
        }
        else
        {
            progressBar.value = value;
        }

        string progressText = _currentLoadingMode.GetProgressText();
        if (!string.IsNullOrEmpty(progressText))
        {
            KillLoadingTween();
            lastTextElement.text = progressText;
        }
        else if (_loadingTextTween == null)
        {
            AnimateLoadingText();
        }
    }

    private void AnimateLoadingText()
    {
        KillLoadingTween();

        string loadingWord = _currentLoadingMode.GetLoadingEndAnimationText();
        firstTextElement.text = loadingWord;
        lastTextElement.text = "";
        // DOText types "..." out from an empty string over 1.2 seconds and loops without end (-1)
        // until KillLoadingTween stops it.
        _loadingTextTween = ((TextMeshProUGUI)lastTextElement).DOText("...", 1.2f).SetEase(Ease.Linear).SetLoops(-1);
        _loadingTextTween.Play();
    }

    private void KillLoadingTween()
    {
        // Killing and clearing the handle keeps repeated opens from leaving two tweens writing the
        // same text.
        if (_loadingTextTween != null)
        {
            _loadingTextTween.Kill();
            _loadingTextTween = null;
        }
    }
}
