/*
 * Level picker. Once the level loader exists, it replaces its buttons with LevelsCount new ones
 * labelled from 0 upward. Pressing a button loads that level, shows the field and closes the
 * window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using Match3Engine;
public class UISelectLevelWindow : UIBaseWindow {
    
    public int LevelsCount;
    public GameObject LevelButtonTemplate;
    public Transform ChildsContainer;

    private readonly List<GameObject> createdButtons = new List<GameObject>();
    
    public override void OpenWindow() {
        // The coroutine starts before base.OpenWindow and waits one frame at a time until
        // LevelLoadController has an instance.
        StartCoroutine(WaitToLevelLoaderInit());
        base.OpenWindow();

    }

    IEnumerator WaitToLevelLoaderInit() {
        while(!LevelLoadController.HasInstance) {
            yield return 0;
        }

        // Buttons from a previous opening are destroyed so reopening doesn't duplicate them.
        foreach(GameObject oldButton in createdButtons) {
            Destroy(oldButton);
        }
        createdButtons.Clear();

        for(int i = 0; i < LevelsCount; i++) {
            GameObject lvlButton = Instantiate(LevelButtonTemplate);
            createdButtons.Add(lvlButton);
            lvlButton.transform.parent = ChildsContainer;
            lvlButton.GetComponent<Button>().onClick.AddListener(GetAction(i));
            lvlButton.GetComponentInChildren<TMP_Text>().text = i.ToString();
        }
    }

    /// <summary>
    /// Passing i as a parameter gives each listener its own copy of the number, so every button
    /// loads its own level.
    /// </summary>
    UnityAction GetAction(int levelNum) {
        return () => {
            StartLevel(levelNum);
        };
    }

    public override void CloseWindow() {
        base.CloseWindow();
    }

    public void StartLevel(int levelNum) {
        LevelLoadController.LoadLevel(levelNum);
        FieldCamera.Instance.ShowField();
        CloseWindow();
    }
}
