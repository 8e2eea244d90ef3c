/*
 * Runs a star-rating popup. Each enable clears the stars and shows the start skin. Once the window
 * reports Open, a coroutine plays each star animation in turn and starts the two Spine characters.
 * A star tap calls Estimate, which stops that animation and shows the chosen count. RateUs then
 * sends ratings of MinRatingRedirect or more to the store link and lower ones to a support email,
 * logs the outcome and switches to skin 2. Closing runs the callback given to SetModel, stops both
 * coroutines, hides the characters and shows the game HUD again when that window exists.
 */
using System;
using System.Collections;
using Assets.Scripts.Analytics;
using Assets.Scripts.Core;
using Spine.Unity;
using UnityEngine;

[ExecuteInEditMode]
public class UIRateUsPopup : UIPopupWindow
{
    /// <summary>
    /// Each entry is one skin, a group of objects that UseRateUsScin shows together, indexed from
    /// zero.
    /// </summary>
    [SerializeField] private UIRateUsPopupScins[] uIRateUsPopupScins;
    [SerializeField] private int currentScinNumber;
    /// <summary>
    /// Skin index shown on every enable; RateUs later switches to index 2.
    /// </summary>
    [SerializeField] private int scinNumberOnStart = 1;

    [Header("Animation")]
    [SerializeField]
    private Animation[] stars;
    [SerializeField] private SkeletonGraphic emmaAnimation;
    [SpineAnimation(dataField = "emmaAnimation")]
    [SerializeField]
    private string startAnimationName;
    [SpineAnimation(dataField = "emmaAnimation")]
    [SerializeField]
    private string loopAnimationName;
    [SpineAnimation(dataField = "racoon")]
    [SerializeField]
    private string racoonAnimation;
    [SerializeField]
    private SkeletonGraphic racoon;

    /// <summary>
    /// Ratings at or above this go to the store. With 4, a rating of 3 sends the support email
    /// instead.
    /// </summary>
    private const int MinRatingRedirect = 4;
    
    private string screenID = "level_finished";
    private string trigeredBy = "game";
    private int _rating = default;
    private Action _onCloseAction;
    private Coroutine currentRateAnimation;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Hides every star and resets _rating, so each opening starts with no rating chosen.
        Estimate(0);
        UseRateUsScin(scinNumberOnStart);
        
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        // Stops a still-waiting open sequence so a reopen does not start the star and character
        // animations twice.
        if (openAnimationCoroutine != null)
        {
            StopCoroutine(openAnimationCoroutine);
        }

        openAnimationCoroutine = StartCoroutine(OpenCoroutine());
    }

    public void OpenPopup(string _screenID, string _trigeredBy, Action<PopupCallbackParameters> callback)
    {
        screenID = _screenID;
        trigeredBy = _trigeredBy;
        OpenPopup(callback);
    }

    [Serializable]
    public class UIRateUsPopupScins
    {
        public GameObject[] scinGameObjects;
    }
    

    public override void CloseWindow()
    {
        _onCloseAction?.Invoke();
        base.CloseWindow();
        // Both coroutines are stopped because the window can close while still waiting for the
        // Open state or while stars are still playing.
        if (currentRateAnimation != null)
        {
            StopCoroutine(currentRateAnimation);
        }
        if (openAnimationCoroutine != null)
        {
            StopCoroutine(openAnimationCoroutine);
        }

        racoon.gameObject.SetActive(false);
        emmaAnimation.gameObject.SetActive(false);
        // The HUD is only shown again when the main controller has a GameUI window; otherwise
        // closing ends here.
        if (UIMainController.Instance.HasWindow("GameUI"))
        {
            var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            if (gameWindow != null)
                gameWindow.ShowHUD();
        }
    }

    public void RateUsAction()
    {
        AppUtils.OpenLinkInNewTab("https://play.google.com/store/apps/details?id=com.example.game", false);

        // Marks the player as having rated. It then saves a ShowWindowsInfo for this popup's
        // nameId with isNeed false and level 0.
        StorageController.Instance.Progress.EverRatedUs = true;
        var progress = MonoSingleton<StorageController>.Instance.Progress;
        var tmpInfo = new ProgressData.ShowWindowsInfo();
        tmpInfo.id = nameId;
        tmpInfo.isNeed = false;
        tmpInfo.level = 0;
        progress.SetShowWindowsInfo(tmpInfo);
    }

    public void RateUs()
    {
        // Example: with MinRatingRedirect 4, ratings 4 and 5 are logged as true and open the store
        // link; 0 to 3 are logged as false and open the support email.
        if (_rating >= MinRatingRedirect)
        {
            CommonEventsSender.AppRate(screenID, trigeredBy, _rating, true);
            RateUsAction();
        }
        else
        {
            CommonEventsSender.AppRate(screenID, trigeredBy, _rating, false);
            SendReportToSupport();
        }

        // Skin 2 is shown whichever branch ran.
        UseRateUsScin(2);
    }

    public void Estimate(int rating)
    {
        // A tap during the intro animation cancels it, so the playing animation does not override
        // the chosen rating.
        if (currentRateAnimation != null)
        {
            StopCoroutine(currentRateAnimation);
        }

        foreach (var star in stars)
        {
            star.Stop();
        }
        
        for (var index = 0; index < stars.Length; index++)
        {
            // Stars below the rating keep full scale and the rest shrink to zero. With five stars
            // and rating 3, indices 0 to 2 show and 3 to 4 vanish.
            stars[index].transform.localScale = index >= rating ? Vector3.zero : Vector3.one;
        }

        _rating = rating;
    }

    public void SetModel(Action onCloseAction)
    {
        _onCloseAction = onCloseAction;
    }

    private void SendReportToSupport()
    {
        AppUtils.SendEmailToSupport();
    }

    private void UseRateUsScin(int number)
    {
        foreach (var scinObject in uIRateUsPopupScins)
        {
            foreach (var scin in scinObject.scinGameObjects)
            {
                scin.SetActive(false);
            }
        }
        // Every skin is hidden first, so an out-of-range number leaves no skin visible.
        if (number >= uIRateUsPopupScins.Length || number < 0) return;
        
        foreach (var scin in uIRateUsPopupScins[number].scinGameObjects)
        {
            scin.SetActive(true);
        }
    }

    private IEnumerator RateAnimationCoroutine()
    {
        foreach (var star in stars)
        {
            star.Play();
            // Waits for each star's animation to end before starting the next, so they play one
            // after another; Estimate(0) then hides them all again.
            yield return new WaitWhile(() => star.isPlaying);
        }

        Estimate( 0);
    }
        
    private Coroutine openAnimationCoroutine;

    private IEnumerator OpenCoroutine()
    {
        // Animations start only after the base window reports the Open state, which is checked
        // every frame.
        yield return new WaitUntil(() => CurrentState == WindowState.Open);
        currentRateAnimation = StartCoroutine(RateAnimationCoroutine());
        emmaAnimation.gameObject.SetActive(true);
        racoon.gameObject.SetActive(true);
        emmaAnimation.AnimationState.ClearTracks();
        racoon.AnimationState.ClearTracks();
        // The racoon loops on track 1, while emmaAnimation plays its start animation once on track
        // 0 and then its queued loop animation with no delay.
        racoon.AnimationState.SetAnimation(1, racoonAnimation, true);
        emmaAnimation.AnimationState.SetAnimation(0, startAnimationName, false);
        emmaAnimation.AnimationState.AddAnimation(0, loopAnimationName, true, 0);
    }
}
