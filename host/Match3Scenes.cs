using System;
using System.Collections.Generic;
using Match3Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The match-3 scenes as their scene files hold them, and the match-3 windows' prefabs (Resources/UI/Windows/<name>).
// The board's content (slots, chips, blocks, effects) is what ContentAssistant makes by name.
public static class Match3Scenes
{
    public static void Register()
    {
        // The editor's chosen tool is set by its buttons at run time, not in the scene.
        UnityEngine.StandIn.Blanks.NeverBlank.Add(typeof(Match3Engine.Creator.BaseCreatorAction));
        // The garden's window is only the one its UI loads: a level scene's currency counters have none.
        UnityEngine.StandIn.Blanks.NeverBlank.Add(typeof(UIGameWindow));
        SceneManager.Register("Match3Scene", () =>
        {
            BuildMatch3Scene();
            // The level's own window is the scene's; the garden's window is put away while the level is loaded and
            // comes back when it is unloaded.
            UIScenePreloader preloader = new GameObject("UIScenePreloader").AddComponent<UIScenePreloader>();
            preloader.preloadPrefabs = new UIBaseWindow[0];
            preloader.preloadInstances = new List<UIBaseWindow> { UnityEngine.Object.FindObjectOfType<UIMatch3Window>() };
            preloader.unusedWindows = new List<UIBaseWindow> { Resources.Load<GameObject>("UI/Windows/GameUI").GetComponent<UIBaseWindow>() };
        });
        SceneManager.Register("Match3SceneCreator", BuildCreator);
        CreatorScenes.Register();
        DebugPanels.Register();
        SceneManager.Register("Match3SceneTester", () =>
        {
            BuildMatch3Scene();
            // The editor's window with only its button back: no level number field (a blank one would make Start reload
            // the played level into the editor's field, which is gone).
            Match3Engine.Creator.UICreatorWindow back = new GameObject("CreatorWindow", typeof(RectTransform)).AddComponent<Match3Engine.Creator.UICreatorWindow>();
            Action<Scene, LoadSceneMode> unset = null;
            unset = (scene, mode) =>
            {
                back.inputField = null;
                SceneManager.sceneLoaded -= unset;
            };
            SceneManager.sceneLoaded += unset;
        });

        RegisterWindow<UIMatch3TaskWindow>("TasksForLevel", w =>
        {
            w.LevelTaskTemplate = Resources.Load<GameObject>("UI/Match3/CollectSlot");
            // The boosters offered before the level, each a button named after its type.
            w.boosterElements = new List<UIBoosterElement>();
            foreach (BoosterType type in new[] { BoosterType.TwoBombs, BoosterType.DynamiteAndLightning })
            {
                UIBoosterElement booster = Child<UIBoosterElement>(w, type.ToString());
                booster.boosterType = type;
                w.boosterElements.Add(booster);
            }
        });
        RegisterWindow<UIMatch3Window>("Match3Window", null);
        RegisterWindow<UITaskPanelWindow>("TaskPanel", w =>
        {
            w.gameObject.AddComponent<UITweenMoveAnimation>();
            w.TaskInfoTemplate = Resources.Load<GameObject>("UI/Match3/CollectSlot");
        });
        RegisterWindow<UILevelCompleteWindow>("LevelComplete", w => w.bonusItems = new[]
        {
            Child<UICurrencyItem>(w, "Bonus1"), Child<UICurrencyItem>(w, "Bonus2"), Child<UICurrencyItem>(w, "Bonus3")
        });
        RegisterWindow<UIOutOfMovesWindow>("OutOfMoves", w =>
        {
            w.TaskItemTemplate = Resources.Load<GameObject>("UI/Match3/CollectSlot");
            w.BoosterPrefab = Template<UIBoosterInFail>(w, "Booster");
        });
        RegisterWindow<UITimeUpWindow>("TimeUp", null);
        RegisterWindow<UIQuitMatch3Window>("QuitMatch3PopUp", w =>
        {
            w.TaskItemsContainer = Child<RectTransform>(w, "Tasks");
            w.TaskItemTemplate = Resources.Load<GameObject>("UI/Match3/CollectSlot");
        });
        RegisterWindow<UITryLevelAgainWindow>("TryLevelAgain", OnlineServices.AdButton);
        RegisterWindow<UIBuyBoosterWindow>("NoobHelp", w => w.gameObject.AddComponent<UINoobHelpWindow>());
        RegisterWindow<UILizardRunAwayWindow>("LizardRunAway", null);
        RegisterWindow<UIMatch3FUEWindow>("Match3FUE", null);

        // The chain explosion's popup: its text, a colour and a scale for each chain length (0 to 5).
        Resources.RegisterPrefab("UI/Match3/ExplosionChainPopup", () =>
        {
            UIExplosionChainPopupTween chain = new GameObject("ExplosionChainPopup", typeof(RectTransform)).AddComponent<UIExplosionChainPopupTween>();
            Child<TMPro.TextMeshProUGUI>(chain, "Text");
            chain.colors = new[] { ScriptableObject.CreateInstance<TMPro.TMP_ColorGradient>() };
            chain.scales = new[] { 1f, 1f, 1f, 1.1f, 1.2f, 1.3f };
            return chain.gameObject;
        });

        // A goal's slot (its icon and counters) on the level's progress panel and in the windows that list the goals.
        Resources.RegisterPrefab("UI/Match3/CollectSlot", () => new GameObject("CollectSlot", typeof(RectTransform), typeof(UICollectTaskInfo)));

        // The blank sprite the board pieces' sprite sheets (Resources/Match3/*Resource) name for their art.
        Resources.Register("Match3/Blank", () => Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f)));

        // The swap booster's highlight over the pressed chip and the neighbours it may swap with, one shape for each
        // mask id (BoosterSwap.GetMaskId): a blank mask picture the controller sets up.
        for (int shape = 1; shape <= 5; shape++)
        {
            string name = "SwapMask" + shape;
            Resources.RegisterPrefab("UI/Match3/SwapMask/" + name, () =>
            {
                UIImageMaskController mask = new GameObject(name, typeof(RectTransform)).AddComponent<UIImageMaskController>();
                mask.mask = mask.gameObject.AddComponent<Image>();
                mask.isOn = true;
                mask.size = new Vector2(135f, 135f);
                mask.pivot = new Vector2(0.5f, 0.5f);
                return mask.gameObject;
            });
        }

        // The boosters' pictures the buy windows show.
        foreach (BoosterType type in Enum.GetValues(typeof(BoosterType)))
        {
            string name = type.ToString();
            Resources.RegisterPrefab("UI/Match3/Boosters/" + name, () => new GameObject(name, typeof(RectTransform)));
        }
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
        match3.AddComponent<BoostManager>();
        match3.AddComponent<LevelLoadController>().AutoLoad = true;

        GameObject camera = new GameObject("FieldCamera");
        camera.AddComponent<Camera>().orthographic = true;
        camera.AddComponent<FieldCamera>();

        // The level's window: the HUD, and its settings panel with the sound and music toggles and the quit button.
        UIMatch3Window window = new GameObject("Match3Window", typeof(RectTransform)).AddComponent<UIMatch3Window>();
        window.nameId = "Match3Window";
        window.gameObject.AddComponent<Canvas>();
        HUDController hud = Child<HUDController>(window, "HUD");
        UIMatch3SettingsPanel settings = Child<UIMatch3SettingsPanel>(hud, "SettingsPanel");
        typeof(UIMatch3Window).GetField("_settingsPanel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(window, settings);
        hud.SettingsPanelTrans = settings.gameObject.AddComponent<UITweenMoveAnimation>();
        settings.MuteSoundButton = Child<Toggle>(settings, "Sound");
        settings.MuteSoundButton.onValueChanged.AddListener(settings.OnButtonMuteEffectAudioClick);
        settings.MuteMusicButton = Child<Toggle>(settings, "Music");
        settings.MuteMusicButton.onValueChanged.AddListener(settings.OnButtonMuteMusicClick);
        hud.QuitButton = Child<Button>(settings, "Quit");
        hud.QuitButton.onClick.AddListener(settings.OnButtonCloseMatch3Click);
        hud.ToggleManu = hud.PauseButton = Child<Toggle>(hud, "SettingsButton");
        // The level's progress: the moves and the time left each in its own group (a level shows one), and the goals' slots.
        hud.ProgressPanel = Child<UILevelProgressPanel>(hud, "ProgressPanel");
        hud.ProgressPanel.MovesCountLabel = Child<TMPro.TextMeshProUGUI>(Child<RectTransform>(hud.ProgressPanel, "Moves"), "MovesCountLabel");
        hud.ProgressPanel.TimeLeftLabel = Child<TMPro.TextMeshProUGUI>(Child<RectTransform>(hud.ProgressPanel, "Time"), "TimeLeftLabel");
        hud.ProgressPanel.CollectSlotsContainer = Child<RectTransform>(hud.ProgressPanel, "Goals");
        hud.ProgressPanel.CollectSlotTemplate = Resources.Load<GameObject>("UI/Match3/CollectSlot");
        hud.ShufflePopup = Template<Transform>(hud, "ShufflePopup");
        hud.ExplosionChainPopup = Resources.Load<GameObject>("UI/Match3/ExplosionChainPopup");
        hud.EnergyBarSlider = Child<EnergyBar>(hud, "EnergyBar");
        hud.EnergyBarSlider.liquid = (RectTransform)Child<Image>(hud.EnergyBarSlider, "Liquid").transform;
        hud.EnergyBarSlider.rainbow = (RectTransform)Child<Animation>(hud.EnergyBarSlider, "Rainbow").transform;
        hud.BoosterPanelTrans = Child<UITweenMoveAnimation>(hud, "BoosterPanel");
        hud.BoosterPanelButton = Child<Button>(hud.BoosterPanelTrans, "BoosterPanelButton");
        hud.BoosterPanelButton.targetGraphic = hud.BoosterPanelButton.gameObject.AddComponent<Image>();
        hud.BoosterPanelButton.gameObject.AddComponent<BoostersButton>();
        hud.HammerBoosterButton2 = BoosterButton<HammerBoosterButton>(hud, "HammerBooster");
        hud.HammerBoosterButton2.uiButton = hud.HammerBoosterButton2.GetComponent<Assets.Scripts.UI.Match3.UIBoosterButton>();
        hud.SwapBoosterButton = BoosterButton<SwapBoosterButton>(hud, "SwapBooster");
        hud.SwapBoosterButton.uiButton = hud.SwapBoosterButton.GetComponent<Assets.Scripts.UI.Match3.UIBoosterButton>();

        // The coins, materials and food counters are in place; the stars' one is made from the template.
        hud.currencyController = Child<UICurrencyController>(hud, "Currencies");
        foreach (SoftCurrencyType type in new[] { SoftCurrencyType.Coins, SoftCurrencyType.Materials, SoftCurrencyType.Food })
        {
            UICurrencyItem item = Child<UICurrencyItem>(hud.currencyController, type.ToString());
            item.type = type;
            hud.currencyController.preGeneratedItems.Add(item);
        }
        hud.currencyController.templateItem = Template<UICurrencyItem>(hud.currencyController, "Currency").GetComponent<UICurrencyItem>();
        DebugPanels.BuildLevelParts(hud);
    }

    // The level editor: the board the creator's tools edit, and its window with the level number to load, save or play
    // (its tools and panels in CreatorScenes).
    private static void BuildCreator()
    {
        GameObject creator = new GameObject("Match3Creator");
        creator.AddComponent<AudioSource>();
        creator.AddComponent<AudioSource>();
        creator.AddComponent<AudioAssistant>();
        creator.AddComponent<ContentAssistant>();
        creator.AddComponent<Match3Engine.Creator.CreatorFieldAssistant>();
        creator.AddComponent<Match3Engine.Creator.CreatorControlAssistant>();
        creator.AddComponent<TransporterLinesCore>();

        GameObject camera = new GameObject("FieldCamera");
        camera.AddComponent<Camera>().orthographic = true;
        camera.AddComponent<FieldCamera>();

        CreatorScenes.Build(creator, CreatorWindow());
    }

    private static Match3Engine.Creator.UICreatorWindow CreatorWindow()
    {
        Match3Engine.Creator.UICreatorWindow window = new GameObject("CreatorWindow", typeof(RectTransform)).AddComponent<Match3Engine.Creator.UICreatorWindow>();
        window.gameObject.AddComponent<Canvas>();
        window.inputField = Child<TMPro.TMP_InputField>(window, "LevelNumber");
        window.ModalWindow = Template<Transform>(window, "Modal");
        window.LoadText = "Level {0} has unsaved changes. Load anyway?";
        window.SaveText = "Save the changes as level {0}?";
        window.ClearText = "Clear the unsaved changes?";
        window.PlayText = "Save level {0} and play it?";
        window.EmptyFieldText = "Type a level number.";
        return window;
    }

    // An in-level booster's button, on its own panel that slides in and out.
    private static T BoosterButton<T>(Component hud, string name) where T : Component
    {
        T button = Child<T>(Child<UITweenMoveAnimation>(hud, name + "Panel"), name);
        button.gameObject.AddComponent<Button>();
        button.gameObject.AddComponent<Assets.Scripts.UI.Match3.UIBoosterButton>();
        return button;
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
        GameObject child = new GameObject(name, typeof(RectTransform));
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
