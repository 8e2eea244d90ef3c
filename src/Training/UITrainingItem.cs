/*
 * Card for one training item. It spawns the item's icon, shows a localized title and description
 * from the Training table, and draws the progress, the price and whichever button panel applies.
 * The play and buy buttons call the item's actions and then redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Training
{
    public class UITrainingItem : UIObject<TrainingItem>
    {
        public UITrainingItemContainer parentContainer;

        #region Components

        public Transform iconRoot;

        public UIProgressBar progressBar;

        public TMP_Text key;

        public TMP_Text description;

        public TMP_Text currentProgress;

        public GameObject progressButtonPanel;

        public GameObject readyButtonPanel;
        
        public GameObject finishedPanel;
        
        public Button play;

        public UIPrice price;

        public Image back;

        public Sprite completedBack;

        public Sprite defaultBack;

        #endregion

        private Transform currentIcon;

        protected override void OnOriginSet()
        {
            if (Origin.iconPrefab)
            {
                currentIcon = this.InstantiateClone(Origin.iconPrefab, iconRoot, Sibling.SetAsLastSibling);
            }

            // An item key k reads k.Key and k.Description.
            key.text = Language.Get(Origin.key+".Key", "Training");
            description.text = Language.Get(Origin.key+ ".Description", "Training");

            UpdateProgress();
        }

        private void UpdateProgress()
        {
            var uProgress = Origin.upgrade;
            progressBar.SetData(uProgress.upgrade.progress, uProgress.upgrade.currentProgress, uProgress.upgrade.currentProgress,false);
            // Shows current over total, for example 2 / 5.
            currentProgress.text = uProgress.upgrade.currentProgress + " / " + uProgress.upgrade.progress;   
        
            var checkProgress = uProgress.upgrade.currentProgress < uProgress.upgrade.progress;
            var cutsceneNotFinished = Origin.cutsceneState != CutsceneState.Finished;

            back.sprite = cutsceneNotFinished ? defaultBack : completedBack;

            // Example with a total of 5: at 3 the progress panel shows, and at 5 with the cutscene
            // not finished the ready panel shows. Once the cutscene is Finished both hide, and
            // finishedPanel shows with the completed background.
            progressButtonPanel.SetActive(checkProgress && cutsceneNotFinished);
            readyButtonPanel.SetActive(!checkProgress && cutsceneNotFinished);

            // Receives null once every step is bought.
            price.Refresh(Origin.GetCurrentPrice());

            finishedPanel.SetActive(!cutsceneNotFinished);
        }

        public void OnPlayButtonAction()
        {
            Origin.PlayAction();

            // Redraws right away; progress from winning the level is credited later through the
            // controller.
            UpdateProgress();
        }

        public void OnBuyButtonAction()
        {
            Origin.BuyAction();
            UpdateProgress();
        }

        public void OnPlayCutsceneButtonAction()
        {
            Origin.PlayCutSceneAction();
        }
    }
}
