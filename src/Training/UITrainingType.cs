/*
 * Tab for one animal type with three visual states: locked, selected and default. Each state
 * property writes its value, sets the other two flags to the opposite, then repaints. The
 * container drives these states when tabs are built or chosen, and clicks are passed back to it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Training
{
    public class UITrainingType : UIObject<TrainingType>
    {
        public UITraingTypeContainer parentContainer;

        #region Components

        public Image panelImage;
        
        public TMP_Text text;

        public Button button;

        public Sprite lockedSprite;

        public Sprite selectedSprite;

        public Sprite defaultSprite;

        #endregion

        #region Properties

        private bool lockedState;
        
        private bool selectedState;

        private bool defaultState;

        public bool LockedState
        {
            get { return lockedState; }
            set
            {
                // Setting one state to true makes the other two false; setting it to false makes
                // the other two true.
                lockedState = value;
                selectedState = !value;
                defaultState = !value;

                SetLocked();
            }
        }

        public bool SelectedState
        {
            get { return selectedState; }
            set
            {
                selectedState = value;
                lockedState = !value;
                defaultState = !value;

                SetSelected();
            }
        }
        
        public bool DefaultState
        {
            get { return defaultState; }
            set
            {
                defaultState = value;
                lockedState = !value;
                selectedState = !value;

                SetDefault();
            }
        }

        #endregion

        #region Methods

        public void SetLocked()
        {
            // Each Set method repaints only when its own flag is true, so assigning false changes
            // no sprite.
            if (lockedState)
            {
                panelImage.sprite = lockedSprite;
                // Locked tabs cannot be clicked, so OnChoise does not run for them.
                button.interactable = false;
            }
        }
        
        public void SetDefault()
        {
            if (defaultState)
            {
                panelImage.sprite = defaultSprite;
                button.interactable = true;
            }
        }

        public void SetSelected()
        {
            // Selection keeps the button's current interactable value.
            if (selectedState)
            {
                panelImage.sprite = selectedSprite;
            }
        }

        public void OnChoise()
        {
            parentContainer.OnChoise(Origin.animalType, this);
        }

        protected override void OnOriginSet()
        {
            // The label uses the localized animal type name.
            text.text = Origin.LocalizedAnimalTypeName;
        }

        #endregion
    }
}
