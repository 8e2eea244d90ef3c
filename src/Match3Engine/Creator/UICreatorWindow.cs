/*
 * Drives the level-creator toolbar, where the typed level number is loaded, saved, cleared or sent
 * to a test scene through CreatorFieldAssistant.main. Each button first checks the editor's
 * Ischanged flag. With no unsaved changes it acts at once; otherwise it fills the shared modal
 * with a formatted prompt and records the pending action in modalType until DoModalAction or
 * CloseModal runs. While enabled, the window also listens to the assistant's save and load events
 * and passes them to the goal panels and the level panel. Panel values are therefore written into
 * field data before a save and refreshed after a load.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Object = UnityEngine.Object;

namespace Match3Engine.Creator
{
    public class UICreatorWindow : UIBaseWindow
    {
        public TMP_InputField inputField;
        public GameObject ModalWindow;
        public Text ModalDinamicText;
        
        /// <summary>
        /// The prompt texts are used as string.Format patterns: Load, Save and Play receive the
        /// level number as {0}, while Clear and EmptyField are shown as written.
        /// </summary>
        [TextArea(3,10)] 
        public string LoadText;
        [TextArea(3,10)] 
        public string SaveText;
        [TextArea(3,10)] 
        public string ClearText;
        [TextArea(3,10)] 
        public string PlayText;
        [TextArea(3,10)] 
        public string EmptyFieldText;
        
        public UILevelPanel uiLevelPanel;
        
        /// <summary>
        /// Holds the pending action chosen by the last prompt, which DoModalAction reads;
        /// emptyField has no branch there, so confirming that prompt only closes the modal.
        /// </summary>
        private ModalType modalType;

        public enum ModalType
        {
            load,
            save,
            clear,
            play,
            emptyField,
        }
        
        /// <summary>
        /// If the static currentLevel is anything but -1, that number is written into the input and
        /// loaded without a prompt, so returning from the tester scene reopens the level that
        /// PlayLevel recorded.
        /// </summary>
        public void Start()
        {
            if (inputField == null)
            {
                return;
            }
            if (CreatorFieldAssistant.currentLevel != -1)
            {
                inputField.text = CreatorFieldAssistant.currentLevel.ToString();
                FastLoadLevel();
            }
        }

        /// <summary>
        /// The subscriptions are paired with OnDisable, so a disabled or destroyed window stops
        /// receiving the static events.
        /// </summary>
        protected  void OnEnable()
        {
            CreatorFieldAssistant.OnPreSaveField += OnPreSaveField;
            CreatorFieldAssistant.OnLoadField += OnLoadField;
        }
        
        protected  void OnDisable()
        {
            CreatorFieldAssistant.OnPreSaveField -= OnPreSaveField;
            CreatorFieldAssistant.OnLoadField -= OnLoadField;
        }
        
        
        
        public void OnPreSaveField(Match3Level.FieldData data)
        {
            // GetComponentsInChildren without arguments skips inactive objects, so only panels
            // currently shown write their settings; uiLevelPanel is called separately because it
            // is not a UITaskPanel.
            var panels = GetComponentsInChildren<UITaskPanel>();
            foreach (var panel in panels)
            {
                panel.SetToField(data);
            }
            uiLevelPanel.SetToField();
        }
        
        public void OnLoadField(Match3Level.FieldData data)
        {
            // Uses the same panel set as on save: each panel fills or empties its inputs from
            // data, and then the level panel refreshes from the current balance.
            var panels = GetComponentsInChildren<UITaskPanel>();
            foreach (var panel in panels)
            {
                panel.SetFromField(data);
            }
            uiLevelPanel.SetFromField();
        }

        public void LoadLevel()
        {
            // The empty-input prompt and the checks below are not exclusive: with an empty input
            // and no changes, FastLoadLevel still runs, but it does nothing because it checks the
            // input again.
            if (inputField.text == string.Empty)
            {
                ModalWindow.SetActive(true);
                modalType = ModalType.emptyField;
                ModalDinamicText.text = EmptyFieldText;
            }
            if (CreatorFieldAssistant.main.Ischanged)
            {
                if (inputField.text != string.Empty)
                {
                    ModalWindow.SetActive(true);
                    modalType = ModalType.load;
                    // int.Parse throws on text that is not a whole number, so this prompt only
                    // appears for numeric input.
                    int levelNum = int.Parse(inputField.text);
                    ModalDinamicText.text = string.Format(LoadText, levelNum.ToString());
                }
            }
            else
            {
                FastLoadLevel();
            }
        }
        
        /// <summary>
        /// Loads without asking and discards unsaved edits, then resets Ischanged because the field
        /// now matches the stored level.
        /// </summary>
        public void FastLoadLevel()
        {
            if (inputField.text != string.Empty)
            {
                int levelNum = int.Parse(inputField.text);
                CreatorFieldAssistant.main.LoadLevel(levelNum);
                CreatorFieldAssistant.main.Ischanged = false;
            }
        }
        
        /// <summary>
        /// Follows the same flow as LoadLevel: the confirm prompt appears only with unsaved
        /// changes, and with none the level is still written under the typed number.
        /// </summary>
        public void SaveLevel()
        {
            if (inputField.text == string.Empty)
            {
                ModalWindow.SetActive(true);
                modalType = ModalType.emptyField;
                ModalDinamicText.text = EmptyFieldText;
            }
            if (CreatorFieldAssistant.main.Ischanged)
            {
                if (inputField.text != string.Empty)
                {
                    ModalWindow.SetActive(true);
                    modalType = ModalType.save;
                    int levelNum = int.Parse(inputField.text);
                    ModalDinamicText.text = string.Format(SaveText, levelNum.ToString());
                }
            }
            else
            {
                if (inputField.text != string.Empty)
                {
                    int levelNum = int.Parse(inputField.text);
                    CreatorFieldAssistant.main.SaveLevel(levelNum);
                    CreatorFieldAssistant.main.Ischanged = false;
                }
            }
        }
    
        /// <summary>
        /// Clearing needs no level number; afterwards Ischanged is set to true because the empty
        /// field now differs from what was saved.
        /// </summary>
        public void ClearLevel()
        {
            if (CreatorFieldAssistant.main.Ischanged)
            {
                ModalWindow.SetActive(true);
                modalType = ModalType.clear;
                ModalDinamicText.text = ClearText;
            }
            else
            {
                CreatorFieldAssistant.main.ClearLevel();
                CreatorFieldAssistant.main.Ischanged = true;
            }
        }
    
        /// <summary>
        /// With no pending changes, the number goes into the static currentLevel before the tester
        /// scene loads, and Start reads it back when the creator scene opens again.
        /// </summary>
        public void PlayLevel()
        {
            if (inputField.text == string.Empty)
            {
                ModalWindow.SetActive(true);
                modalType = ModalType.emptyField;
                ModalDinamicText.text = EmptyFieldText;
            }
            if (CreatorFieldAssistant.main.Ischanged)
            {
                if (inputField.text != string.Empty)
                {
                    ModalWindow.SetActive(true);
                    modalType = ModalType.play;
                    int levelNum = int.Parse(inputField.text);
                    ModalDinamicText.text = string.Format(PlayText, levelNum.ToString());
                }
            }
            else
            {
                if (inputField.text != string.Empty)
                {
                        CreatorFieldAssistant.currentLevel = int.Parse(inputField.text);
                        SceneManager.LoadScene("Match3SceneTester");
                        CreatorFieldAssistant.main.Ischanged = false;
                }

            }
        }
    
        public void ToCreator()
        {
            SceneManager.LoadScene("Match3SceneCreator");
        }
        
        public void CloseModal()
        {
            ModalWindow.SetActive(false);
        }
        
        /// <summary>
        /// Performs the action recorded by the last prompt, using whatever number is in the input
        /// now. The play branch saves the edited field under that number before switching scenes,
        /// so unsaved edits are written before the tester loads.
        /// </summary>
        public void DoModalAction()
        {
            if (modalType == ModalType.load)
            {
                int levelNum = int.Parse(inputField.text);
                CreatorFieldAssistant.main.LoadLevel(levelNum);
                CreatorFieldAssistant.main.Ischanged = false;
            }
            else if (modalType == ModalType.save)
            {
                int levelNum = int.Parse(inputField.text);
                CreatorFieldAssistant.main.SaveLevel(levelNum);
                CreatorFieldAssistant.main.Ischanged = false;
            }
            else if (modalType == ModalType.clear)
            {
                CreatorFieldAssistant.main.ClearLevel();
                CreatorFieldAssistant.main.Ischanged = true;
            }
            else if (modalType == ModalType.play)
            {
            
                int levelNum = int.Parse(inputField.text);
                CreatorFieldAssistant.main.SaveLevel(levelNum);
                CreatorFieldAssistant.main.Ischanged = false;
                CreatorFieldAssistant.currentLevel = int.Parse(inputField.text);
                SceneManager.LoadScene("Match3SceneTester");
            }
            // The modal closes after every branch, including the emptyField case, which does
            // nothing else.
            CloseModal();
        }
    } 

}
