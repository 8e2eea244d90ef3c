/*
 * Window that hosts one tutorial overlay at a time. LoadFUE destroys every cached overlay and
 * loads the named prefab from Resources under FUEPrefabs. It instantiates the prefab under the
 * root, caches it by name and opens it at stage 0. Overlays call back into ShowTextBox and
 * HideTextBox as their stages change. UnloadFUE destroys the overlays and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGameFUEWindow : UIBaseWindow
{
    public Transform fueObjectsRoot;
    public RectTransform textPanel;
    public TMPro.TMP_Text textElement;

    private Dictionary<string, UIFUEObject> _fueObjects = new Dictionary<string, UIFUEObject>();

    public void LoadFUE(string stageName)
    {
        // Because the cache is emptied first, GetFUEGO always finds it empty and creates a fresh
        // instance on every load.
        ClearFUEObjects();

        UIFUEObject fueObject = GetFUEGO(stageName);
        fueObject.OnOpen(this);
    }

    public void UnloadFUE(string stageName)
    {
        ClearFUEObjects();
        CloseWindow();
    }

    public void ShowTextBox(string localizationTextKey, RectTransform targetRect)
    {
        textPanel.gameObject.SetActive(true);
        // The panel is moved to the anchor's world position, and its text comes from the FUE
        // localization table.
        textPanel.transform.position = targetRect.position;
        textElement.text = Language.Get(localizationTextKey, "FUE");
    }

    public void HideTextBox()
    {
        textPanel.gameObject.SetActive(false);       
    }

    private UIFUEObject GetFUEGO(string fueObjectName)
    {
        if (!_fueObjects.ContainsKey(fueObjectName))
        {
            CreateFUEGO(fueObjectName);
        }
        return _fueObjects[fueObjectName];
    }

    private void CreateFUEGO(string fueObjectName)
    {
        GameObject pieceGO = Resources.Load<GameObject>("FUEPrefabs/" + fueObjectName);
        UIFUEObject fueObject = Instantiate(pieceGO).GetComponent<UIFUEObject>();
        // Passing false keeps the prefab's local layout under the root instead of preserving its
        // world position.
        fueObject.transform.SetParent(fueObjectsRoot, false);
        _fueObjects.Add(fueObjectName, fueObject);
        
        SetRootDirty();
    }

    private void ClearFUEObjects()
    {
        foreach (var fueObject in _fueObjects.Values)
        {
            Destroy(fueObject.gameObject);
        }

         _fueObjects.Clear();
    }
    
    private void SetRootDirty()
    {
        // Turning the root off and on again re-runs OnDisable and OnEnable on the root and its
        // children after a new overlay is added.
        fueObjectsRoot.gameObject.SetActive(false);
        fueObjectsRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// Left empty, so the escape key does not close this window.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
    }
}
