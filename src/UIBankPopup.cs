/*
 * Shop popup that shows the coin balance, product and pack containers, and two decorative Spine
 * characters. OpenWindow writes the current coins and subscribes to currency changes. It opens the
 * window and fills the containers only if the payment system initialises; otherwise it shows the
 * lost-connection popup, whose callback brings the HUD back. Either way the intro animation
 * starts, and the racoon begins a cycle that Update drives, showing it and hiding it on a timer.
 * CloseWindow removes the currency handler and hides the racoon, and CloseWindowAction restores
 * the HUD and inventory before closing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;
using TMPro;

public class UIBankPopup : UIPopupWindow
{
    public UIScrollRect scrollRect;
    public UIProductsContainer productsContainer;
    public UIPacksContainer packsContainer;
    public Button offersTabButton;
    public Button packsTabButton;
    public Button coinsTabButton;
    public TMP_Text coinsText;

    [Header("Animation")]
    [SerializeField]
    private SkeletonGraphic emmaAnimation = null;

    /// <summary>
    /// Plays once when the window opens, and the loop animation is queued after it.
    /// </summary>
    [SerializeField, SpineAnimation(dataField = "emmaAnimation")]
    private string startEmmaAnimationName;

    [SerializeField, SpineAnimation(dataField = "emmaAnimation")]
    private string loopEmmaAnimationName;


    [SerializeField]
    private SkeletonGraphic racoon;

    [SerializeField, SpineAnimation(dataField = "racoon")]
    private string racoonAnimationName;

    /// <summary>
    /// Seconds the racoon stays hidden before RacoonUpdate shows it again.
    /// </summary>
    [SerializeField]
    private float racoonSleepTime = 0f;

    /// <summary>
    /// Seconds the racoon stays visible before RacoonUpdate hides it.
    /// </summary>
    [SerializeField]
    private float racoonAwokeTime = 0f;

    /// <summary>
    /// Seconds since the racoon was last shown or hidden. SetActiveRacoon resets it to zero.
    /// </summary>
    private float racoonTimer = 0f;

    private bool isRacoonSleep = false;

    protected override void Update()
    {
        base.Update();
        RacoonUpdate();
    }

    public override void OpenWindow()
    {
        var currencyCount = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins);
        var count = currencyCount.ToString();
			
        var gameUi = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        SetText(count);
        // Keeps the coins label current while the window is open. CloseWindow removes this
        // handler.
        MonoSingleton<GameController>.Instance.OnCurrencyChanged += OnCurrencyChanged;
        // The window itself opens, offers load and containers fill only when payment
        // initialisation succeeds. The HUD and inventory are hidden so the shop covers them.
        if (MonoSingleton<IapController>.Instance.TryInitializePaymentSystem())
        {
            base.OpenWindow();
 
            MonoSingleton<GameController>.Instance.SpecialOffers.InitDefaultOffers();
            productsContainer.UpdateContainer();
            packsContainer.UpdateContainer();
            scrollRect.Init();

            gameUi.HideHUD();
            if (MonoSingleton<HUDController>.HasInstance)
            {
                HUDController.HideInventory();
            }
        }
        else
        {
            var lostConnectionPopup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
            // When the lost-connection popup reports back, only the HUD is shown again, because
            // the shop never opened.
            lostConnectionPopup.OpenPopupWaitForIAPInitialized(x =>
            {
                gameUi.ShowHUD();
            });
        }

        SetActiveRacoon(true);
        emmaAnimation.AnimationState.SetAnimation(0, startEmmaAnimationName, false);
        // The loop is queued on track 0 with zero delay, so it starts as soon as the one-shot
        // start animation ends.
        emmaAnimation.AnimationState.AddAnimation(0, loopEmmaAnimationName, true, 0f);
    }

    public void OpenWindow(string sourceTypeID, string sourceID, string itemID)
    {
        // Stores the opening's source and item on IapController before the normal open.
        MonoSingleton<IapController>.Instance.CurrentSourceID = sourceID;
        MonoSingleton<IapController>.Instance.CurrentSourceTypeID = sourceTypeID;
        MonoSingleton<IapController>.Instance.CurrentItemID = itemID;
        OpenWindow();
    }

    public void OpenPopup(string sourceTypeID, string sourceID, string itemID, Action<PopupCallbackParameters> callback)
    {
        MonoSingleton<IapController>.Instance.CurrentSourceID = sourceID;
        MonoSingleton<IapController>.Instance.CurrentSourceTypeID = sourceTypeID;
        MonoSingleton<IapController>.Instance.CurrentItemID = itemID;
        OpenPopup(callback);
    }

    public void CloseWindowAction()
    {
        var gameUi = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameUi.ShowHUD();
        if (MonoSingleton<HUDController>.HasInstance)
        {
            HUDController.ShowInventory();
        }
        CloseWindow(new PopupCallbackParameters());
    }

    public override void CloseWindow()
    {
        MonoSingleton<GameController>.Instance.OnCurrencyChanged -= OnCurrencyChanged;

        base.CloseWindow();

        SetActiveRacoon(false);
    }

    public void UpdateTabs()
    {
        // Tabs appear by container count. For example, a size of 2 shows the packs and coins tabs
        // but not offers, and a size of 0 hides all three.
        int containersCount = scrollRect.GetSize();

        offersTabButton.gameObject.SetActive(containersCount > 2);
        packsTabButton.gameObject.SetActive(containersCount > 1);
        coinsTabButton.gameObject.SetActive(containersCount > 0);
    }

    public void SetText(string value)
    {
        coinsText.text = value.ToString();
    }

    public void OnCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> value)
    {
        if (type == SoftCurrencyType.Coins)
        {
            SetText(value.New.ToString());
        }
    }


    private void RacoonUpdate()
    {
        racoonTimer += Time.deltaTime;

        // The timer resets on every switch, so with racoonAwokeTime 3 and racoonSleepTime 5 the
        // racoon is visible for 3 s and hidden for 5 s, over and over. With zero values it
        // switches every frame.
        if (racoonTimer >= racoonSleepTime && isRacoonSleep)
        {
            SetActiveRacoon(true);
        }
        else if (racoonTimer >= racoonAwokeTime && !isRacoonSleep)
        {
            SetActiveRacoon(false);
        }
    }

    private void SetActiveRacoon(bool active)
    {
        // Stored as the inverse of visibility. RacoonUpdate reads it to choose which threshold
        // applies.
        isRacoonSleep = !active;

        if (active)
        {
            racoon.gameObject.SetActive(true);
            racoon.AnimationState.SetAnimation(0, racoonAnimationName, false);
        }
        else
        {
            // Tracks are cleared before hiding, so the next show starts the animation from its
            // beginning.
            racoon.AnimationState.ClearTracks();
            racoon.gameObject.SetActive(false);
        }

        racoonTimer = 0f;
    }
}
