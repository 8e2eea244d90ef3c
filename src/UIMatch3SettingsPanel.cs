/*
 * In-level settings panel with sound and music toggles, a force-finish button and a close button.
 * The close button pauses the level through a coroutine. If no move has been made yet, that
 * coroutine returns to the garden. Otherwise it opens the quit pop-up filled with the level's main
 * tasks.
 */
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3SettingsPanel : MonoBehaviour {
    public Toggle MuteSoundButton;
    public Toggle MuteMusicButton;

    bool isPaused = false;

    UIQuitMatch3Window window;
    
    void OnEnable() {
        // Without an AudioManager, the toggles keep their previous state.
        if (!MonoSingleton<AudioManager>.HasInstance) {
            return;
        }
        MuteSoundButton.isOn = MonoSingleton<AudioManager>.Instance.IsSoundOn();
        MuteMusicButton.isOn = MonoSingleton<AudioManager>.Instance.IsMusicOn();
    }
    
    public void OnButtonCloseMatch3Click() {
        // Ignored while SessionAssistant.main.showHint is false.
        if (!SessionAssistant.main.showHint) {
            return;
        }
        if (window == null) {
            // isPaused stops a second press from starting another Pause coroutine while one is
            // running.
            if (!isPaused) {
                isPaused = true;
                StartCoroutine(Pause());
            }
        } else {
            // Once the quit window is completely open, further presses do nothing.
            if (!isPaused && !window.IsWindowCompletelyOpen()) {
                isPaused = true;
                StartCoroutine(Pause());
            }
        }
    }

    System.Collections.IEnumerator Pause() {
        // Input stays locked while the coroutine waits until the session reports it can finish.
        Match3Engine.ControlAssistant.LockInput();
        yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.main.CanIFinish(), 0.5f));
        var logic = SessionAssistant.logic;
        // A level that has completed in the meantime gets no quit pop-up.
        if (logic.IsComplete) {
            yield break;
        }
            
        yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());
        SessionAssistant.main.PauseSession();

        if (!logic.IsFirstMoveMaked) {
            MonoSingleton<SceneLoader>.Instance.LoadGarden();
            yield break;
        }

        window = UIMainController.Instance.GetWindow<UIQuitMatch3Window>("QuitMatch3PopUp");
        // Task rows are rebuilt only for collect levels. Other logic types open the window with
        // whatever rows it already holds.
        CollectLevelLogic logic1 = logic as CollectLevelLogic;
        if (logic1 != null) {
            foreach (Transform elem in window.TaskItemsContainer)
                Destroy(elem.gameObject);

            window.SetData(logic1.GetMainTaskList());
        }

        window.OpenWindow();
        
        isPaused = false;
    }

    public void OnButtonMuteEffectAudioClick(bool value) {
        // Both audio systems get the same value, so the two stay in step.
        MonoSingleton<AudioManager>.Instance.SwitchSound(value, true);
        AudioAssistant.SwitchSound(value);
    }

    public void OnButtonMuteMusicClick(bool value) {
        MonoSingleton<AudioManager>.Instance.SwitchMusic(value, true);
        AudioAssistant.SwitchMusic(value);
    }

    public void OnFinishMatch3Button() {
        StartCoroutine(SessionAssistant.logic.ForceFinishLevel());
    }
}
