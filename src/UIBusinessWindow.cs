    /*
     * Window offering money for watching an ad, refreshed every frame. Update asks
     * AdvertisementManager how many seconds remain for this ad type. While time remains it
     * disables the button, swaps in the grayscale material and text, and shows an mm:ss timer.
     * GetMoney opens a confirmation popup and closes this window; on acceptance, OnAccepted hides
     * the journal's business area and shows the ad for the placement.
     */
    using System.Collections.Generic;
    using Shop;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Object = UnityEngine.Object;

    public class UIBusinessWindow : UIBaseWindow
    {
        [SerializeField] private GameObject _bottomLabel;

        [SerializeField] private GameObject _getMoneyButton;
        [SerializeField] private GameObject _timer;
        public string placement;
        public TMP_Text count;
        public GameObject buttonText;
        public GameObject buttonTextBW;

        public Material bwMaterial;

        public Button button;

        public List<Image> imageArray = new List<Image>();

        /// <summary>
        /// One ad type serves both the cooldown query and the ad shown.
        /// </summary>
        private PlayType _adsType;

        protected override void Update()
        {
            base.Update();

            // Check, can a player receive money
            var seconds = AdvertisementManager.Instance.GetTimeLeftByType(_adsType);
            // Only a negative time means ready; zero still counts as waiting.
            var isCanReceive = seconds < 0;

            if (isCanReceive == false)
            {
                button.interactable = false;
                buttonText.SetActive(false);
                buttonTextBW.SetActive(true);
                // Every listed image goes grayscale while waiting and back to the default UI
                // material when ready.
                for (int i = 0; i < imageArray.Count; i++)
                {
                    imageArray[i].material = bwMaterial;
                }
            }
            else
            {
                button.interactable = true;
                buttonText.SetActive(true);
                buttonTextBW.SetActive(false);
                for (int i = 0; i < imageArray.Count; i++)
                {
                    imageArray[i].material = Graphic.defaultGraphicMaterial;
                }
            }
            // The bottom label and the timer are never shown together.
            _bottomLabel.SetActive(isCanReceive);
            _timer.SetActive(!isCanReceive);
            if (isCanReceive == false)
            {
                // Whole hours are dropped: 3725 s leaves 125 s, giving 2 minutes and 5 seconds,
                // shown as "02:05".
                var minutes = (int)(seconds % 3600 / 60);
                var sec = (int)(seconds % 3600 % 60);

                count.text = string.Format("{0:00}:{1:00}", minutes, sec);
            }
        }

        public void GetMoney()
        {
            var askAdsPopup = UIMainController.Instance.GetWindow<UIAskAdsPopup>("AskAdsPopup");
            askAdsPopup.context.text = Language.Get("AskAdsPopup.Main", "Common");
            askAdsPopup.OpenPopup(OnAccepted);

            // This window closes at once; the popup's answer reaches OnAccepted later.
            CloseWindow();
        }

        private void OnAccepted(PopupCallbackParameters param)
        {
            // Any other result leaves everything unchanged.
            if (param.CallbackType == PopupCallbackType.Accepted)
            {
                var journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
                journalWindow.areas.businessArea.gameObject.SetActive(false);
                AdvertisementManager.Instance.Show(_adsType, placement);
            }
        }
    }
