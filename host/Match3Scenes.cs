using System;
using Match3Engine;
using UnityEngine;
using UnityEngine.SceneManagement;

// The match-3 scenes as their scene files hold them, and the match-3 windows' prefabs (Resources/UI/Windows/<name>).
// The board's content (slots, chips, blocks, effects) is what ContentAssistant makes by name.
public static class Match3Scenes
{
    public static void Register()
    {
        SceneManager.Register("Match3Scene", BuildMatch3Scene);

        RegisterWindow<UIMatch3TaskWindow>("TasksForLevel", w => w.LevelTaskTemplate = Template<UICollectTaskInfo>(w, "LevelTask"));
        RegisterWindow<UIMatch3Window>("Match3Window", null);
        RegisterWindow<UITaskPanelWindow>("TaskPanel", w =>
        {
            w.gameObject.AddComponent<UITweenMoveAnimation>();
            w.TaskInfoTemplate = Template<UICollectTaskInfo>(w, "TaskInfo");
        });
        RegisterWindow<UILevelCompleteWindow>("LevelComplete", null);
        RegisterWindow<UIOutOfMovesWindow>("OutOfMoves", w =>
        {
            w.TaskItemTemplate = Template<UICollectTaskInfo>(w, "TaskItem");
            w.BoosterPrefab = Template<UIBoosterInFail>(w, "Booster");
        });
        RegisterWindow<UITimeUpWindow>("TimeUp", null);
        RegisterWindow<UIQuitMatch3Window>("QuitMatch3PopUp", null);
        RegisterWindow<UITryLevelAgainWindow>("TryLevelAgain", null);
        RegisterWindow<UIBuyBoosterWindow>("NoobHelp", w => w.gameObject.AddComponent<UINoobHelpWindow>());
        RegisterWindow<UILizardRunAwayWindow>("LizardRunAway", null);
        RegisterWindow<UIMatch3FUEWindow>("Match3FUE", null);
    }

    private static void BuildMatch3Scene()
    {
        GameObject match3 = new GameObject("Match3");
        match3.AddComponent<AudioSource>();
        match3.AddComponent<AudioSource>();
        match3.AddComponent<AudioAssistant>();
        match3.AddComponent<ContentAssistant>();
        match3.AddComponent<FieldAssistant>();
        match3.AddComponent<AnimationAssistant>();
        match3.AddComponent<ControlAssistant>();
        match3.AddComponent<SessionAssistant>();
        match3.AddComponent<LevelLoadController>().AutoLoad = true;

        GameObject camera = new GameObject("FieldCamera");
        camera.AddComponent<Camera>().orthographic = true;
        camera.AddComponent<FieldCamera>();

        HUDController hud = new GameObject("HUD").AddComponent<HUDController>();
        hud.gameObject.AddComponent<Canvas>();
        hud.ProgressPanel = Child<UILevelProgressPanel>(hud, "ProgressPanel");
        hud.ProgressPanel.CollectSlotTemplate = Template<UICollectTaskInfo>(hud.ProgressPanel, "CollectSlot");
        hud.ShufflePopup = Template<Transform>(hud, "ShufflePopup");
        hud.ExplosionChainPopup = Template<UIExplosionChainPopupTween>(hud, "ExplosionChainPopup");
    }

    // A window's prefab, closed, with what its script looks up given by more.
    private static void RegisterWindow<T>(string name, Action<T> more) where T : UIBaseWindow
    {
        Resources.RegisterPrefab("UI/Windows/" + name, () =>
        {
            GameObject window = new GameObject(name);
            window.SetActive(false);
            T script = window.AddComponent<T>();
            script.nameId = name;
            if (more != null)
            {
                more(script);
            }
            return window;
        });
    }

    private static T Child<T>(Component parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    // An inactive child that the script clones (a list item, a popup).
    private static GameObject Template<T>(Component parent, string name) where T : Component
    {
        GameObject template = Child<T>(parent, name).gameObject;
        template.SetActive(false);
        return template;
    }
}
