    /*
     * Popup announcing an unlocked booster. SetData replaces the container contents with that
     * booster's prefab and returns the popup for chaining. OpenPopup opens the base popup and
     * starts a coroutine that plays the unlock sound once the window reaches the Open state. The
     * continue button closes with Accepted.
     */
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIBoosterUnlockedWindow : UIPopupWindow
    {
        private Coroutine onOpenPopupCoroutine;

        public RectTransform BoosterContainer;

        public override void OpenPopup(System.Action<PopupCallbackParameters> callback)
        {
            base.OpenPopup(callback);

            // Stops a wait left from an earlier open, so reopening plays the sound once.
            if (onOpenPopupCoroutine != null)
            {
                StopCoroutine(onOpenPopupCoroutine);
            }

            onOpenPopupCoroutine = StartCoroutine(OnOpenPopupCoroutine());
        }

        public UIPopupWindow SetData(BoosterType boosterType)
        {
            foreach (Transform child in BoosterContainer.transform)
            {
                // Destroy takes effect at frame end, so old children stay briefly beside the new
                // one.
                Destroy(child.gameObject);
            }

            // The prefab path is the enum name appended to "UI/Match3/Boosters/".
            var demoBoost =
                Instantiate(ResourceManager.GetResource<RectTransform>("UI/Match3/Boosters/" + boosterType.ToString()));
            demoBoost.SetParent(BoosterContainer, false);

            return this;
        }

        public void OnContinueButtonClick()
        {
            CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
        }

        private IEnumerator OnOpenPopupCoroutine()
        {
            yield return new WaitUntil(() =>
            {
                return CurrentState == WindowState.Open;
            });

            // Reached only after the open state, so the sound matches the finished opening.
            MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.BoostUnlock);
        }
    }
