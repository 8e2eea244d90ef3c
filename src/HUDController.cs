/*
 * Runs the in-level match-3 HUD: it mirrors hearts and soft-currency values from GameController
 * through its change events, and it shows or hides the HUD panels through tween-move animations.
 * Other gameplay code reaches the single scene instance through static wrappers that go via
 * MonoSingleton's Instance. Many of these wrappers return quietly when no HUD exists, but ShowHUD,
 * ShowInventory, the booster-button enable/disable pair and LockSwap/LockHammer use Instance
 * directly. The booster flow runs ShowBoosterButtons, which cancels any selected swap or hammer
 * and restores pause, input and slot tint, then reveals the buttons by lock state; the hide
 * variants reverse this. It also runs the timed task-panel window, the DOTween shuffle and
 * explosion popups, cheat hooks, and raccoon Spine animations whose start coroutine runs on
 * GameController instead of on this behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Match3Engine;
using Assets.Scripts.Core;
using Spine.Unity;
using Core.InputModule.Handlers;

/// <summary>
/// Scene singleton; static members reach the live object through Instance and HasInstance inherited
/// from MonoSingleton.
/// </summary>
public class HUDController : MonoSingleton<HUDController>
{
    public UICurrencyController currencyController;
    public TMPro.TMP_Text heartsCountTextElement;
    public TMPro.TMP_Text heartsTimerTextElement;
    public GameObject ShufflePopup;
    public GameObject ExplosionChainPopup;
    public GameObject Cheats;
    public UIUpdater timerUpdater;
    public Toggle ToggleManu;
    public UITweenMoveAnimation ProgressPanelTrans;
    public UITweenMoveAnimation EnergyPanelTrans;
    public UITweenMoveAnimation BoosterPanelTrans;
    public UITweenMoveAnimation SettingsPanelTrans;
    public UITweenMoveAnimation UserPanelTrans;
    public UITweenMoveAnimation BoughtBoosterPanelTrans;

    public UIBoughtBoosterPanel BoughtBoosterPanel;

    public UILevelProgressPanel ProgressPanel;
    public EnergyBar EnergyBarSlider;

    public Toggle PauseButton;
    public Button QuitButton;

    public Button BoosterPanelButton;
    public HammerBoosterButton HammerBoosterButton2;
    public SwapBoosterButton SwapBoosterButton;
    public Material bwMaterial;

    public SpriteRenderer BlackCarpet;

    /// <summary>
    /// These are static, so SetMovesCount and SetTimeLeft keep the last values they were given even
    /// when no HUD instance exists.
    /// </summary>
    protected static int level, score, moves;
    protected static float timeLeft;

    public Camera SharingCamera;
    public UIMatch3ToScreenWindow SharingWindow;

    [Header("Racoon Animation")]
    [SerializeField] private SkeletonGraphic racoon;
    [SerializeField] private SkeletonGraphic racoonBomb;
    [SerializeField] private Vector3 racoonLocPosAway;
    [SerializeField] private Vector3 racoonLocPosNear;
    /// <summary>
    /// These strings must match animation names in the Spine skeleton data, or SetAnimation cannot
    /// find them.
    /// </summary>
    private const string BombRacoonAnimation = "bomb";
    private const string HiRacoonAnimation = "hi";
    private const string CuteRacoonAnimation = "cute";
    private const string OpenTween = "open";
    private const string CloseTween = "close";
    /// <summary>
    /// Handle to a coroutine hosted on GameController. It has to be stopped through GameController,
    /// because StopAllCoroutines on this HUD does not reach it.
    /// </summary>
    private Coroutine racoonOnStartCoroutine;
    /// <summary>
    /// Seconds left before Update hides the bomb raccoon. PlayRacoonBomb sets it to 5.
    /// </summary>
    private float timer;

    /// <summary>
    /// Game window whose HUD elements Start hides and OnDestroy shows again.
    /// </summary>
    protected UIGameWindow m_GameWindow;

    private static Coroutine currScoreAddCoroutine;

    public HUDController()
    { }

    /// <summary>
    /// Returns early without a GameController, so m_GameWindow stays unassigned and OnDestroy skips
    /// restoring the window. Every event subscribed here must be removed in OnDestroy.
    /// </summary>
    void Start()
    {
        if (!GameController.HasInstance)
            return;

        // The "GameUI" key must match the name under which UIMainController registers the game
        // window.
        m_GameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        m_GameWindow.HideHUDElements();

        var gameController = MonoSingleton<GameController>.Instance;

        gameController.HeartsChanged += OnHeartsChanged;
        gameController.CoinsChanged += OnCoinsChanged;
        gameController.StarsChanged += OnStarsChanged;        

        // Currency items are generated before the loop below reads currencyController.items.
        currencyController.GenerateCurrency();

        UpdateHeartsCount();

        // Seeds each currency label with its current value. Old and New are given the same number
        // because OnCurrencyChanged only reads New.
        foreach (var item in currencyController.items)
        {
            SoftCurrencyType type = item.Value.type;
            OnCurrencyChanged(new ValueChangedArgs<int>() { Old = gameController.GetCurrency(type), New = gameController.GetCurrency(type) }, type);
        }
        // The cheats panel is visible only when the game settings flag IsTest is set.
        Cheats.SetActive(ResourceManager.GetGameSettings().IsTest);
    }

    /// <summary>
    /// Unsubscribing keeps GameController from calling handlers on this destroyed HUD. The raccoon
    /// coroutine is stopped on GameController because that is where it was started.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (GameController.HasInstance)
        {
            MonoSingleton<GameController>.Instance.HeartsChanged -= OnHeartsChanged;
            MonoSingleton<GameController>.Instance.CoinsChanged -= OnCoinsChanged;
            MonoSingleton<GameController>.Instance.StarsChanged -= OnStarsChanged;
            if (racoonOnStartCoroutine != null)
            {
                MonoSingleton<GameController>.Instance.StopCoroutine(racoonOnStartCoroutine);
            }
        }

        // Unity's bool conversion is false both when the window was never assigned and when it has
        // already been destroyed.
        if (m_GameWindow)
        {
            m_GameWindow.ShowHUDElements();
        }
    }

    /// <summary>
    /// The timer only counts down while the bomb raccoon is active. With timer 5 at 60 fps it
    /// reaches zero after about 300 frames, and then the object is hidden.
    /// </summary>
    protected void Update()
    {
        if (racoonBomb.gameObject.activeInHierarchy )
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                racoonBomb.gameObject.SetActive(false);
            }
        }
    }

    private void OnHeartsChanged(ValueChangedArgs<int> args)
    {
        UpdateHeartsCount();
    }

    /// <summary>
    /// Only Start calls this, to seed the labels. Later coin and star updates arrive through the
    /// two handlers below.
    /// </summary>
    private void OnCurrencyChanged(ValueChangedArgs<int> args, SoftCurrencyType type)
    {
        currencyController.GetCurrencyItem(type).SetText(args.New.ToString());
    }
    private void OnCoinsChanged(ValueChangedArgs<int> args)
    {
        currencyController.GetCurrencyItem(SoftCurrencyType.Coins).SetText(args.New.ToString());
    }
    private void OnStarsChanged(ValueChangedArgs<int> args)
    {
        currencyController.GetCurrencyItem(SoftCurrencyType.Stars).SetText(args.New.ToString());
    }

    /// <summary>
    /// Runs at Start and on every HeartsChanged. Below the heart limit, timerUpdater rewrites the
    /// countdown text every 1 second. At the limit it stops the updater and shows the localized
    /// full label instead.
    /// </summary>
    private void UpdateHeartsCount()
    {
        heartsCountTextElement.text = GameController.Instance.GetHearts().ToString();
        if (!GameController.Instance.IsHeartsLimitReached())
        {
            timerUpdater.StartUpdater(() =>
            {
                heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
            }, 1F);
        }
        else
        {
            timerUpdater.StopUpdater();
            heartsTimerTextElement.text = Language.Get("HUD.HeartsFull", "Common");
        }
    }

    /// <summary>
    /// Turns the seconds from GameController into mm:ss. For example, 754 seconds becomes TimeSpan
    /// 12m34s and the text "12:34". TimeSpan.Minutes excludes whole hours, so 3700 seconds shows as
    /// "01:40".
    /// </summary>
    private string GetHeartRecoveryTimeLeftString()
    {
        TimeSpan timeSpan = new TimeSpan(0, 0, GameController.Instance.GetHeartRecoveryTimeLeft());
        return string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
    }

    /// <summary>
    /// Sets the pause toggle off before locking it, then locks quit and the booster buttons.
    /// ToggleManu is left as it is; EnableButtons re-enables it.
    /// </summary>
    public static void DisableButtons()
    {
        if (HUDController.HasInstance)
        {
            HUDController.Instance.PauseButton.isOn = false;
            HUDController.Instance.PauseButton.interactable = false;
            HUDController.Instance.QuitButton.interactable = false;
            DisableBoosterButton();
        }
    }
    public static void EnableButtons()
    {
        if (HUDController.HasInstance)
        {
            HUDController.Instance.PauseButton.interactable = true;
            HUDController.Instance.QuitButton.interactable = true;
            HUDController.Instance.ToggleManu.interactable = true;
            EnableBoosterButton();
        }
    }
    /// <summary>
    /// When flag is true, the booster panel button stops responding and both booster buttons get
    /// lockedAddButton set. False undoes both.
    /// </summary>
    public static void LockAddBoosterButtons(bool flag)
    {
        if (HUDController.HasInstance)
        {
            HUDController.Instance.BoosterPanelButton.interactable = !flag;
            HUDController.Instance.SwapBoosterButton.lockedAddButton = flag;
            HUDController.Instance.HammerBoosterButton2.lockedAddButton = flag;
        }
    }

    /// <summary>
    /// StopAllCoroutines stops only coroutines started on this HUD, such as ForceFinishLevel from
    /// FinishWinLevel. The raccoon coroutine hosted on GameController keeps running. Level data is
    /// refreshed before moves are zeroed and the panel is reset.
    /// </summary>
    public static void ResetToInitialState()
    {
        if (HUDController.Instance != null)
        {
            HUDController.Instance.StopAllCoroutines();
            HUDController.Instance.EnergyBarSlider.Value = 0;
            HUDController.Instance.ProgressPanel.UpdateLevelData();
            HUDController.Instance.ProgressPanel.SetMovesCount(0);
            HUDController.Instance.ProgressPanel.ResetAll();
        }
    }

    public static void ResetProgress()
    {
        if (HUDController.Instance != null)
        {
            HUDController.Instance.ProgressPanel.ResetAll();
        }
    }

    /// <summary>
    /// Returns null when no HUD exists, so callers must check the result.
    /// </summary>
    public static EnergyBar GetEnergyBar()
    {
        if (HUDController.Instance != null)
        {
            return HUDController.Instance.EnergyBarSlider;
        }

        return null;
    }

    /// <summary>
    /// Same as DisableButtons except that the booster buttons are left alone.
    /// </summary>
    public static void DisablePauseButton()
    {
        if (HUDController.HasInstance)
        {
            HUDController.Instance.PauseButton.isOn = false;
            HUDController.Instance.PauseButton.interactable = false;
            HUDController.Instance.QuitButton.interactable = false;
        }
    }

    /// <summary>
    /// Shows the black carpet and tints every cached Water item's sprites a dark grey (0.3 per
    /// channel, full alpha). UnblurSlots sets them back to white, which leaves SpriteRenderer
    /// colors untinted.
    /// </summary>
    public static void BlurSlots()
    {
        if (HUDController.Instance == null)
            return;
        HUDController.Instance.BlackCarpet.gameObject.SetActive(true);

        if (FieldAssistant.main.HasCachedItems(typeof(Water)))
        {
            var color = new Color(0.3f, 0.3f, 0.3f, 1f);
            foreach (MonoBehaviour item in FieldAssistant.main.GetCachedItems(typeof(Water)))
            {
                foreach (var renderer in item.GetComponentsInChildren<SpriteRenderer>())
                {
                    renderer.color = color;
                }
            }
        }
    }
    /// <summary>
    /// BoosterSwap component found lazily on SessionAssistant.main by ShowBoosterButtons and reused
    /// on later calls.
    /// </summary>
    private static BoosterSwap _booster;
    public static void EnablePauseButton()
    {
        if (HUDController.HasInstance)
        {
            HUDController.Instance.PauseButton.interactable = true;
            HUDController.Instance.QuitButton.interactable = true;
        }
    }
    /// <summary>
    /// Cheat hook. Like the three that follow, it does nothing unless SessionAssistant reports that
    /// matching is currently allowed.
    /// </summary>
    public void SpawnBomb()
    {
        if (SessionAssistant.main.CanIMatch())
        {
            Debug.Log("------------ SpawnBomb");
            FieldAssistant.main.ReplaceRandomChipToPowerup(3, true);
        }
    }
    public void FinishWinLevel()
    {
        if (SessionAssistant.main.CanIMatch())
        {
            Debug.Log("------------ FinishWinLevel");
            // The coroutine is hosted on this HUD, so ResetToInitialState's StopAllCoroutines
            // would cut it short.
            StartCoroutine(SessionAssistant.logic.ForceFinishLevel());
        }
    }
    public void AddMoves()
    {
        if (SessionAssistant.main.CanIMatch())
        {
            Debug.Log("------------  AddMoves");
            // Changes the session's move count directly, one move per call.
            SessionAssistant.MovesCount++;
        }
    }
    public void SubMoves()
    {
        if (SessionAssistant.main.CanIMatch())
        {
            Debug.Log("------------ SubMoves");
            SessionAssistant.MovesCount--;
        }
    }
    /// <summary>
    /// Reverses BlurSlots: hides the carpet and restores white on the same Water sprites.
    /// </summary>
    public static void UnblurSlots()
    {
        if (HUDController.Instance == null)
            return;
        HUDController.Instance.BlackCarpet.gameObject.SetActive(false);

        if (FieldAssistant.main.HasCachedItems(typeof(Water)))
        {
            foreach (MonoBehaviour item in FieldAssistant.main.GetCachedItems(typeof(Water)))
            {
                foreach (var renderer in item.GetComponentsInChildren<SpriteRenderer>())
                {
                    renderer.color = Color.white;
                }
            }
        }
    }

    public static void UpdateLevelData()
    {
        if (HUDController.Instance != null)
        {
            HUDController.Instance.ProgressPanel.UpdateLevelData();
        }
    }

    /// <summary>
    /// The static copy is stored before the instance check, so it is kept even without a HUD.
    /// </summary>
    public static void SetMovesCount(int count)
    {
        moves = count;
        if (HUDController.Instance != null)
        {
            HUDController.Instance.ProgressPanel.SetMovesCount(count);
        }
    }

    /// <summary>
    /// Like SetMovesCount, it keeps the time in the static field first and forwards it only when a
    /// HUD exists.
    /// </summary>
    public static void SetTimeLeft(float time)
    {
        timeLeft = time;
        if (HUDController.Instance != null)
        {
            HUDController.Instance.ProgressPanel.SetTimeLeft(timeLeft);
        }
    }

    public static void SetTimeLimitMode(bool enabled)
    {
        if (HUDController.Instance != null)
        {
            HUDController.Instance.ProgressPanel.SetTimeLimitMode(enabled);
        }
    }

    /// <summary>
    /// Adds a collect slot keyed by chip id that starts at 0 collected out of needChips. The
    /// overload below starts it at 0 with no target.
    /// </summary>
    public static void AddSlotToCollectPanel(int chipId, int needChips)
    {
        if (HUDController.Instance != null)
        {
            UICollectTaskInfo data = HUDController.Instance.ProgressPanel.AddSlot(chipId);

            data.SetData(0, needChips);
        }
    }

    public static void AddSlotToCollectPanel(int chipId)
    {
        if (HUDController.Instance != null)
        {
            UICollectTaskInfo data = HUDController.Instance.ProgressPanel.AddSlot(chipId);

            data.SetData(0);
        }
    }

    /// <summary>
    /// Returns null when no HUD exists, otherwise whatever the progress panel holds for that id.
    /// </summary>
    public static UICollectTaskInfo GetCollectPanelSlot(int id)
    {
        if (HUDController.Instance != null)
        {
            return HUDController.Instance.ProgressPanel.GetSlot(id);
        }

        return null;
    }
    
    /// <summary>
    /// The nullable result lets callers tell a missing HUD or slot apart from a real position.
    /// </summary>
    public static Vector3? GetCollectPanelSlotPos(int id)
    {
        if (HUDController.Instance != null)
        {
            var slot = HUDController.Instance.ProgressPanel.GetSlot(id);
            if (slot != null)
            {
                return slot.GetPos();
            }
        }

        return null;
    }

    /// <summary>
    /// The slot for id must already exist, added through AddSlotToCollectPanel, because the result
    /// of GetSlot is used directly.
    /// </summary>
    public static void SetCollectPanelSlotData(int id, int count, int need)
    {
        if (HUDController.Instance != null)
        {
            UICollectTaskInfo slot = HUDController.Instance.ProgressPanel.GetSlot(id);
            slot.SetData(count, need);
        }
    }

    public static void SetCollectPanelSlotData(int id, int count)
    {
        if (HUDController.Instance != null)
        {
            UICollectTaskInfo slot = HUDController.Instance.ProgressPanel.GetSlot(id);
            slot.SetData(count);
        }
    }

    /// <summary>
    /// Sets the energy bar at once, with no easing.
    /// </summary>
    public static void SetScore(float score)
    {
        if (HUDController.Instance != null)
        {
            HUDController.Instance.EnergyBarSlider.Value = score;
        }
    }

    /// <summary>
    /// Each frame moves the bar a fraction deltaTime*10 of the remaining gap toward factor. At 60
    /// fps that is about 0.167, so from 0 toward 1 it reads 0.167, then 0.306, and so on. If the
    /// bar is already at or above factor, the loop is skipped and the final line just snaps it to
    /// factor.
    /// </summary>
    protected IEnumerator SetScoreRoutine(int score, float factor)
    {
        while (EnergyBarSlider.Value < factor)
        {
            EnergyBarSlider.Value = Mathf.Lerp(EnergyBarSlider.Value, factor, Time.deltaTime * 10f);
            yield return 0;
        }

        EnergyBarSlider.Value = factor;
    }

    /// <summary>
    /// Plays the sound, activates the popup and sets it to 224 degrees about Z. Rotation back to
    /// zero and scale to 1 then run together over 0.6 s, because Join makes them play in parallel.
    /// The starting scale is whatever HideShufflePopup last left, which is 0.01.
    /// </summary>
    public static void ShowShufflePopup()
    {
        if (HUDController.Instance)
        {
            AudioAssistant.Shot("MovesNo");
            HUDController.Instance.ShufflePopup.SetActive(true);
            var sequence = DOTween.Sequence();
            HUDController.Instance.ShufflePopup.transform.rotation = Quaternion.AngleAxis(224f,Vector3.forward); 
            sequence.Append(HUDController.Instance.ShufflePopup.transform.DORotate(Vector3.zero, 0.6f));
            sequence.Join(HUDController.Instance.ShufflePopup.transform.DOScale(1f, 0.6f));
        }
    }

    /// <summary>
    /// Mirrors the show tween. The popup is deactivated only in OnComplete, so it stays visible
    /// while it spins and shrinks.
    /// </summary>
    public static void HideShufflePopup()
    {
        if (HUDController.Instance)
        {
            var sequence = DOTween.Sequence();
            sequence.Append(HUDController.Instance.ShufflePopup.transform.DORotate(Vector3.forward * 224f, 0.6f));
            sequence.Join(HUDController.Instance.ShufflePopup.transform.DOScale(0.01f, 0.6f));
            sequence.OnComplete(() =>
            {
                HUDController.Instance.ShufflePopup.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Creates a new popup under windowsRoot on each call. Depth is zeroed before the field camera
    /// projects the world position to screen space, and the popup gets that screen point and the
    /// chain length.
    /// </summary>
    public static void ShowExplosionChainPopup(Vector3 pos, int length)
    {
        if (HUDController.Instance)
        {
            GameObject view = Instantiate(HUDController.Instance.ExplosionChainPopup, UIMainController.Instance.windowsRoot, false);

            UIExplosionChainPopupTween script = view.GetComponent<UIExplosionChainPopupTween>();
            pos.z = 0f;
            pos = FieldCamera.Instance.Camera.WorldToScreenPoint(pos);
            script.pos = pos;
            script.length = length;

            script.ShowElement(UIAnimationMode.Default);
        }
    }

    /// <summary>
    /// Has no instance check. The window is kept in a static so that mHideTaskPanel can find it
    /// later. Invoke calls mHideTaskPanel by name after 4 s, so renaming that method silently
    /// breaks the auto-close.
    /// </summary>
    public static void ShowTaskPanel()
    {
        _taskPanelWindow = UIMainController.Instance.GetWindow<UITaskPanelWindow>("TaskPanel");
        HUDController.HideHUD();
        var tasks = LevelLoadController.GetLevelTasks();
        _taskPanelWindow.SetData(tasks);
        _taskPanelWindow.OpenWindow();
        _taskPanelWindow.GetComponent<UITweenMoveAnimation>().ShowElement(UIAnimationMode.Default);
        HUDController.Instance.Invoke("mHideTaskPanel", 4f);
    }
    /// <summary>
    /// Cleared by mHideTaskPanel, which makes any later hide call a no-op.
    /// </summary>
    private static UITaskPanelWindow _taskPanelWindow;
    /// <summary>
    /// Closes the task panel early. The Invoke scheduled for 4 s still fires, but by then
    /// _taskPanelWindow is null and nothing happens.
    /// </summary>
    public static void HideTaskPanel()
    {
        if (HUDController.Instance != null)
        {
            HUDController.Instance.mHideTaskPanel();
        }
    }

    /// <summary>
    /// Brings the HUD and field back, starts the window's hide tween, and closes the window 2 s
    /// later so the animation can finish. Clearing the static makes repeated calls do nothing.
    /// </summary>
    private void mHideTaskPanel()
    {
        if (_taskPanelWindow)
        {
            HUDController.ShowHUD();
            FieldCamera.Instance.ShowField();
            _taskPanelWindow.GetComponent<UITweenMoveAnimation>().HideElement(UIAnimationMode.Default);
            _taskPanelWindow.Invoke("CloseWindow", 2f);
            _taskPanelWindow = null;
        }
    }

    /// <summary>
    /// Needs a live instance; there is no null check.
    /// </summary>
    public static void ShowInventory()
    {
        Instance.UserPanelTrans.ShowElement(UIAnimationMode.Default);
    }

    public static void HideInventory()
    {
        Instance.UserPanelTrans.HideElement(UIAnimationMode.Default);
    }

    /// <summary>
    /// Has no instance check. ToggleManu's component is re-enabled, and the bought-booster panel is
    /// shown only when it reports IsReady.
    /// </summary>
    public static void ShowHUD()
    {
        HUDController.Instance.ProgressPanelTrans.ShowElement(UIAnimationMode.Default);
        HUDController.ShowLightingButton();
        HUDController.Instance.SettingsPanelTrans.ShowElement(UIAnimationMode.Default);
        HUDController.Instance.ToggleManu.enabled = true;
        HUDController.ShowBoosterPanel();
        if (HUDController.Instance.BoughtBoosterPanel.IsReady)
        {
            HUDController.Instance.BoughtBoosterPanelTrans.ShowElement(UIAnimationMode.Default);
        }
    }

    /// <summary>
    /// Static switch read by HideBoosterPanel and DisableBoosterPanel. When it is false,
    /// HideBoosterPanel does nothing, so HideHUD leaves the booster panel in place.
    /// </summary>
    public static bool secondary;

    /// <summary>
    /// Every panel is hidden through its tween. The booster panel is hidden only when secondary is
    /// set.
    /// </summary>
    public static void HideHUD()
    {
        if (HUDController.Instance != null)
        {
            HUDController.Instance.ProgressPanelTrans.HideElement(UIAnimationMode.Default);
            HUDController.HideLightingButton();
            HUDController.Instance.SettingsPanelTrans.HideElement(UIAnimationMode.Default);
            HUDController.Instance.BoughtBoosterPanelTrans.HideElement(UIAnimationMode.Default);
            HUDController.HideBoosterPanel();
        }

    }

    /// <summary>
    /// With a GameController, the energy panel is shown only if Lightning is unlocked. Without one,
    /// it is shown unconditionally, and that path still needs a HUD instance.
    /// </summary>
    public static void ShowLightingButton()
    {
        if (GameController.HasInstance)
        {
            if (!GameController.Instance.IsBoosterLocked(BoosterType.Lightning))
            {
                HUDController.Instance.EnergyPanelTrans.ShowElement(UIAnimationMode.Default);
            }
        }
        else
        {
            HUDController.Instance.EnergyPanelTrans.ShowElement(UIAnimationMode.Default);
        }
    }

    public static void HideLightingButton()
    {
        HUDController.Instance.EnergyPanelTrans.HideElement(UIAnimationMode.Default);
    }

    /// <summary>
    /// Has no instance check of its own; EnableButtons calls it only after confirming the HUD
    /// exists. DisableBoosterButton below is the exact inverse.
    /// </summary>
    public static void EnableBoosterButton()
    {
        HUDController.Instance.BoosterPanelButton.interactable = true;
        HUDController.Instance.HammerBoosterButton2.uiButton.buttonRef.interactable = true;
        HUDController.Instance.SwapBoosterButton.uiButton.buttonRef.interactable = true;
    }

    public static void DisableBoosterButton()
    {
        HUDController.Instance.BoosterPanelButton.interactable = false;
        HUDController.Instance.HammerBoosterButton2.uiButton.buttonRef.interactable = false;
        HUDController.Instance.SwapBoosterButton.uiButton.buttonRef.interactable = false;
    }

    /// <summary>
    /// Set true at the end of ShowBoosterButtons and false by both hide variants. An early return
    /// from ShowBoosterButtons leaves it unchanged.
    /// </summary>
    public static bool IsBoosterButtonsShown { get; private set; }

    /// <summary>
    /// If both boosters are locked, the panel button is greyed with bwMaterial and the method
    /// returns without showing anything. Otherwise an active swap or hammer is cancelled first.
    /// Swap disables the BoosterSwap component; hammer puts the default input visitor back. Both
    /// then re-enable pause, unblur and deselect. Only one branch runs, and swap is checked first.
    /// </summary>
    public static void ShowBoosterButtons()
    {
        if (!HUDController.Instance)
        {
            return;
        }

        bool hammerBoosterUnlocked = !GameController.Instance.IsBoosterLocked(BoosterType.Hammer);
        bool swapBoosterUnlocked = !GameController.Instance.IsBoosterLocked(BoosterType.Swap);

        if (!hammerBoosterUnlocked && !swapBoosterUnlocked)
        {
            HUDController.Instance.BoosterPanelButton.interactable = false;
            HUDController.Instance.BoosterPanelButton.image.material = HUDController.Instance.bwMaterial;
            return;
        }
        else
        {
            HUDController.Instance.BoosterPanelButton.interactable = true;
            HUDController.Instance.BoosterPanelButton.image.material = Graphic.defaultGraphicMaterial;
        }

        if (GameController.Instance.IsBoosterSelected(BoosterType.Swap))
        {
            if (_booster == null)
            {
                _booster = SessionAssistant.main.GetComponent<BoosterSwap>();
            }
            _booster.enabled = false;
            EnablePauseButton();
            UnblurSlots();
            GameController.Instance.DeselectBooster(BoosterType.Swap);

        }
        else if (GameController.Instance.IsBoosterSelected(BoosterType.Hammer))
        {
            ControlAssistant.main.SetVisitor(DefaultHandlerVisitor.GetInstance());
            EnablePauseButton();
            UnblurSlots();
            GameController.Instance.DeselectBooster(BoosterType.Hammer);

        }

        var btnToolBoosterHammer = HUDController.Instance.HammerBoosterButton2.Tween;
        btnToolBoosterHammer.ShowElement(UIAnimationMode.Default);
        var btnToolBoosterSwap = HUDController.Instance.SwapBoosterButton.Tween;
        btnToolBoosterSwap.ShowElement(UIAnimationMode.Default);

        // Turns off the collider of the slot at grid position (0,0), if there is one. Both hide
        // variants turn it back on.
        HUDController.Instance.DisableSlot(Vector2.zero);

        // Each booster button's interactable state and its lockedAddButton follow that booster's
        // lock state, independent of the other booster.
        if (hammerBoosterUnlocked)
        {
            HUDController.Instance.HammerBoosterButton2.uiButton.buttonRef.interactable = true;
            HUDController.Instance.HammerBoosterButton2.lockedAddButton = false;
        }
        else
        {
            HUDController.Instance.HammerBoosterButton2.uiButton.buttonRef.interactable = false;
            HUDController.Instance.HammerBoosterButton2.lockedAddButton = true;
        }

        if (swapBoosterUnlocked)
        {
            HUDController.Instance.SwapBoosterButton.uiButton.buttonRef.interactable = true;
            HUDController.Instance.SwapBoosterButton.lockedAddButton = false;
        }
        else
        {
            HUDController.Instance.SwapBoosterButton.uiButton.buttonRef.interactable = false;
            HUDController.Instance.SwapBoosterButton.lockedAddButton = true;
        }

        IsBoosterButtonsShown = true;
    }

    /// <summary>
    /// A missing key or a null slot is ignored. A slot that is present must carry a Collider2D.
    /// </summary>
    void DisableSlot(Vector2 pos)
    {
        Dictionary<Vector2, Slot> temp = FieldAssistant.main.slots;

        if (temp.ContainsKey(pos) && temp[pos] != null)
        {
            temp[pos].gameObject.GetComponent<Collider2D>().enabled = false;
        }
    }

    void EnableSlot(Vector2 pos)
    {
        Dictionary<Vector2, Slot> temp = FieldAssistant.main.slots;

        if (temp.ContainsKey(pos) && temp[pos] != null)
        {
            temp[pos].gameObject.GetComponent<Collider2D>().enabled = true;
        }
    }

    /// <summary>
    /// Each tween is hidden only if it exists. The slot collider comes back only in the swap
    /// branch. Both boosters are deselected before the buttons refresh.
    /// </summary>
    public static void HideBoosterButtons()
    {
        if (!HUDController.Instance)
        {
            return;
        }
        var btnToolBoosterHammer = HUDController.Instance.HammerBoosterButton2.Tween;
        var btnToolBoosterSwap = HUDController.Instance.SwapBoosterButton.Tween;

        if (btnToolBoosterHammer)
        {
            btnToolBoosterHammer.HideElement(UIAnimationMode.Default);
        }
        if (btnToolBoosterSwap)
        {
            btnToolBoosterSwap.HideElement(UIAnimationMode.Default);
            HUDController.Instance.EnableSlot(Vector2.zero);
        }
        GameController.Instance.DeselectBooster(BoosterType.Hammer);
        GameController.Instance.DeselectBooster(BoosterType.Swap);
        HUDController.RefreshBoosterButtons();

        IsBoosterButtonsShown = false;

    }

    /// <summary>
    /// Same as HideBoosterButtons but with no deselection, so a selected booster stays selected
    /// while its buttons hide.
    /// </summary>
    public static void HideBoosterButtonsActiv()
    {
        if (!HUDController.Instance)
        {
            return;
        }
        var btnToolBoosterHammer = HUDController.Instance.HammerBoosterButton2.Tween;
        var btnToolBoosterSwap = HUDController.Instance.SwapBoosterButton.Tween;

        if (btnToolBoosterHammer)
        {
            btnToolBoosterHammer.HideElement(UIAnimationMode.Default);
        }
        if (btnToolBoosterSwap)
        {
            btnToolBoosterSwap.HideElement(UIAnimationMode.Default);
            HUDController.Instance.EnableSlot(Vector2.zero);
        }
        HUDController.RefreshBoosterButtons();

        IsBoosterButtonsShown = false;

    }

    public static void RefreshBoosterButtons()
    {
        if (!HUDController.Instance)
        {
            return;
        }
        HUDController.Instance.HammerBoosterButton2.Refresh();
        HUDController.Instance.SwapBoosterButton.Refresh();
    }

    /// <summary>
    /// Does nothing once the level is complete. Each call reports every unlocked booster to
    /// Achievements, then applies the same grey-or-enable rule to the panel button.
    /// </summary>
    public static void EnableBoosterPanel()
    {
        if (!HUDController.Instance)
        {
            return;
        }
        if (SessionAssistant.logic.IsComplete)
        {
            return;
        }

        bool hammerBoosterUnlocked = !GameController.Instance.IsBoosterLocked(BoosterType.Hammer);
        bool swapBoosterUnlocked = !GameController.Instance.IsBoosterLocked(BoosterType.Swap);

        if (hammerBoosterUnlocked)
        {
            Achievements.Instance.BoosterUnlocked(BoosterType.Hammer);
        }
        if (swapBoosterUnlocked)
        {
            Achievements.Instance.BoosterUnlocked(BoosterType.Swap);
        }

        if (!hammerBoosterUnlocked && !swapBoosterUnlocked)
        {
            HUDController.Instance.BoosterPanelButton.interactable = false;
            HUDController.Instance.BoosterPanelButton.image.material = HUDController.Instance.bwMaterial;

            return;
        }
        else
        {
            HUDController.Instance.BoosterPanelButton.interactable = true;
            HUDController.Instance.BoosterPanelButton.image.material = Graphic.defaultGraphicMaterial;
        }
    }

    /// <summary>
    /// When secondary is set, greys the panel button and hides the booster buttons, which also
    /// deselects both boosters.
    /// </summary>
    public static void DisableBoosterPanel()
    {

        if (!HUDController.Instance)
        {
            return;
        }
        if (secondary)
        {
            
            HUDController.Instance.BoosterPanelButton.interactable = false;
            HUDController.Instance.BoosterPanelButton.image.material = HUDController.Instance.bwMaterial;

            HUDController.HideBoosterButtons();
        }
        else
        {

            if (GameController.Instance.IsBoosterLocked(BoosterType.Hammer))
            {
                if (!GameController.Instance.IsBoosterLocked(BoosterType.Hammer))
                {
                    HUDController.Instance.SwapBoosterButton.Interactable = false;
                }
            }
        }
    }

    /// <summary>
    /// Activates the panel button and shows its tween. GetComponentInParent also checks the
    /// button's own object first. Then the lock rule greys the button or enables it.
    /// </summary>
    public static void ShowBoosterPanel()
    {
        if (!HUDController.Instance || !GameController.HasInstance)
        {
            return;
        }

        bool hammerBoosterUnlocked = !GameController.Instance.IsBoosterLocked(BoosterType.Hammer);
        bool swapBoosterUnlocked = !GameController.Instance.IsBoosterLocked(BoosterType.Swap);

        HUDController.Instance.BoosterPanelButton.gameObject.SetActive(true);
        HUDController.Instance.BoosterPanelButton.GetComponentInParent<UITweenMoveAnimation>().ShowElement(UIAnimationMode.Default);

        if (!hammerBoosterUnlocked && !swapBoosterUnlocked)
        {
            HUDController.Instance.BoosterPanelButton.interactable = false;
            HUDController.Instance.BoosterPanelButton.image.material = HUDController.Instance.bwMaterial;

            return;
        }
        else
        {
            HUDController.Instance.BoosterPanelButton.interactable = true;
            HUDController.Instance.BoosterPanelButton.image.material = Graphic.defaultGraphicMaterial;
        }
    }

    /// <summary>
    /// Acts only when secondary is set. It hides the panel tween if one is found, then hides and
    /// deselects the booster buttons.
    /// </summary>
    public static void HideBoosterPanel()
    {
        if (!HUDController.Instance)
        {
            return;
        }

        if (secondary)
        {
            if (HUDController.Instance.BoosterPanelButton != null)
            {
                UITweenMoveAnimation btnToolBoosterPanel = HUDController.Instance.BoosterPanelButton.GetComponentInParent<UITweenMoveAnimation>();
                if (btnToolBoosterPanel != null)
                {
                    btnToolBoosterPanel.HideElement(UIAnimationMode.Default);
                }
            }

            HUDController.HideBoosterButtons();
        }
    }

    #region Racoon animation

    /// <summary>
    /// Skipped while the field is hidden or while FUEController.fueInProgress is non-null. Other
    /// raccoons are switched off first. The bomb animation plays once on track 1, and timer = 5
    /// lets Update hide it after 5 seconds.
    /// </summary>
    public static void PlayRacoonBomb()
    {
        if (HUDController.Instance == null || !FieldCamera.Instance.IsFieldShown || Match3Engine.FUEController.fueInProgress != null)
            return;

        SwitchOffRacoons();
        HUDController.Instance.racoonBomb.gameObject.SetActive(true);
        HUDController.Instance.racoonBomb.AnimationState.ClearTracks();
        HUDController.Instance.racoonBomb.AnimationState.SetAnimation(1, BombRacoonAnimation, false);
        HUDController.Instance.timer = 5f;
    }

    public static void SwitchOffRacoons()
    {
        if (!HUDController.Instance)
        {
            return;
        }

        HUDController.Instance.RacoonsOff();
    }

    public static void PlayRacoonOnStart()
    {
        if (!HUDController.Instance)
        {
            return;
        }

        HUDController.Instance.RacoonAnimationOnStart();
    }

    /// <summary>
    /// Hides both raccoons, stops the start coroutine on GameController, and slides the regular
    /// raccoon back to its away height over 0.5 s.
    /// </summary>
    private void RacoonsOff()
    {
        racoon.gameObject.SetActive(false);
        racoonBomb.gameObject.SetActive(false);
        if (racoonOnStartCoroutine != null)
        {
            GameController.Instance.StopCoroutine(racoonOnStartCoroutine);
        }
        racoon.transform.DOLocalMoveY(racoonLocPosAway.y, 0.5f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Stops any earlier run so that only one start sequence is active. The new one is hosted on
    /// GameController, out of reach of this HUD's StopAllCoroutines.
    /// </summary>
    private void RacoonAnimationOnStart()
    {
        if (racoonOnStartCoroutine != null)
        {
            GameController.Instance.StopCoroutine(racoonOnStartCoroutine);
        }
        
        racoonOnStartCoroutine = GameController.Instance.StartCoroutine(PlayRacoonOnStartCoroutine());
    }

    /// <summary>
    /// Starts hidden at the away position and waits until the field is shown and no FUE is running.
    /// Then it slides in and plays one animation chosen from the saved IsSecRacoon flag, which it
    /// flips each time: false plays "cute" and sets true, so the next start plays "hi". After 10 s
    /// it hides the raccoon if the raccoon still exists.
    /// </summary>
    private IEnumerator PlayRacoonOnStartCoroutine()
    {
        racoon.transform.localPosition = racoonLocPosAway;
        racoon.gameObject.SetActive(false);
        racoonBomb.gameObject.SetActive(false);

        yield return new WaitUntil(() => { return FieldCamera.Instance.IsFieldShown && !Match3Engine.FUEController.isFueInProgress; });

        racoon.transform.DOLocalMoveY(racoonLocPosNear.y, 0.5f).SetEase(Ease.Linear);
        racoon.gameObject.SetActive(true);
        racoon.AnimationState.ClearTracks();
        racoon.AnimationState.SetAnimation(1, !StorageController.Instance.Progress.IsSecRacoon ? CuteRacoonAnimation : HiRacoonAnimation, false);
        StorageController.Instance.Progress.IsSecRacoon = !StorageController.Instance.Progress.IsSecRacoon;
        yield return new WaitForSeconds(10f);

        if (racoon)
        {
            racoon.gameObject.SetActive(false);
        }
    }
    #endregion
    private static DG.Tweening.TweenCallback ben;

    /// <summary>
    /// True makes the swap button non-interactable and false restores it. There is no instance
    /// check. LockHammer below works the same way for the hammer button.
    /// </summary>
    public static void LockSwap(bool b)
    {
        if (b)
        {
            HUDController.Instance.SwapBoosterButton.Interactable = false;
        }
        else
        {
            HUDController.Instance.SwapBoosterButton.Interactable = true;
        }
    }

    public static void LockHammer(bool b)
    {
        if (b)
        {
            HUDController.Instance.HammerBoosterButton2.Interactable = false;
        }
        else
        {
            HUDController.Instance.HammerBoosterButton2.Interactable = true;
        }
    }
}
