/*
 * Panel that lists the level's collection goals and holds the character's emotion controller.
 * SetData rebuilds one task row per dictionary entry; each entry's pair has the target ID as its
 * key and the count as its value. Tapping the panel or pressing escape asks the HUD to hide it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UITaskPanelWindow : UIBaseWindow {

    public Transform LevelTasks;
    public GameObject TaskInfoTemplate;
   
    public SpecialEmotionController emotionController;

    public void SetData(Dictionary<string, KeyValuePair<int, int>> desc) {
        // A null dictionary leaves the existing rows untouched.
        if(desc == null) return;
        foreach(Transform t in LevelTasks) {
            Destroy(t.gameObject);
        }

        foreach(var t in desc) {
            GameObject go = Instantiate(TaskInfoTemplate, LevelTasks, false);
            UICollectTaskInfo c = go.GetComponent<UICollectTaskInfo>();
            c.SetIcon(t.Value.Key);
            // The target ID selects the localization key, and the count selects the plural form.
            string localizationKey = Match3Engine.LevelLoadController.GetLocalizationStringStatic(t.Value.Key);
            string format = LocalizationUtils.GetPluralized(localizationKey, "Match3", t.Value.Value);
            // The count is padded with a space on each side before it goes into the pluralized
            // format, so 5 is inserted as " 5 ".
            c.SetData(string.Format(format, " " + t.Value.Value + " "), t.Value.Value);
        }
    }

    public void OnTapAction() {
        HUDController.HideTaskPanel();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        HUDController.HideTaskPanel();
    }

    [Serializable]
    public class SpecialEmotionController {

        [SerializeField] protected RandomGameObject defaultEmotion;
        [SerializeField] protected List<SpecialEmotion> specialEmotions = new List<SpecialEmotion>();
			
        /// <summary>
        /// Emotions are checked in list order. The first one listing the chip ID hides the default
        /// emotion, shows a random choice of its own and hides every emotion after it; those before
        /// it were already hidden as the loop passed them. If none matches, all are hidden, and the
        /// default plays only when setDefault is true.
        /// </summary>
        public void DoEmotion(int id, bool setDefault = false) {
            for(int i = 0; i < specialEmotions.Count; i++) {
                SpecialEmotion se = specialEmotions[i];
                if(se.CanDoEmotion(id)) {
                    defaultEmotion.HideAll();
                    se.DoEmotion(id);
                    for(int j = i + 1; j < specialEmotions.Count; j++) specialEmotions[j].Hide();
                    return;
                } else se.Hide();
            }

            if(setDefault)
                DoDefaultEmotion();
        }

        public void DoDefaultEmotion() {
            defaultEmotion.HideAll();
            defaultEmotion.SetRandom();
        }

        [Serializable]
        public class SpecialEmotion {
            [SerializeField] protected List<int> conditionChipIDs = new List<int>();
            [SerializeField] protected RandomGameObject emotionController;

            public bool CanDoEmotion(int id) {
                return conditionChipIDs.Contains(id);
            }

            public void DoEmotion(int id) {
                emotionController.SetRandom();
            }

            public void Hide() {
                emotionController.HideAll();
            }
        }

    }
}
