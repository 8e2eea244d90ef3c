/*
 * Tutorial overlay window that shows localized text from the "FUE" table. Through two one-shot
 * callbacks it reports whether it was closed or completed.
 */
using Match3Engine.NewFUE;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMatch3FUEWindow : UIBaseWindow
{
    public RectTransform textPanel;
    public TMP_Text textElement;
    public Transform root;
    public UIFUEMaskController mask;
    public UITweenMoveAnimation tween;

    public UnityAction onClose;
    public UnityAction onComplete;

    public Transform TargetImage;

    Dictionary<string, UIFUEObject> _fueObjects = new Dictionary<string, UIFUEObject>();
    
    public void CloseWindowButtonAction()
    {
        // Each callback is cleared after firing, so a second press does not call it again.
        EventHelper.SafeCall(onClose);
        onClose = null;
    }

    public void CloseWindowByButton()
    {
        // A completing close fires onComplete first and then onClose through
        // CloseWindowButtonAction.
        EventHelper.SafeCall(onComplete);
        onComplete = null;
        CloseWindowButtonAction();
    }

    public void ShowTextBox(string localizationTextKey)
    {
        textPanel.gameObject.SetActive(true);
        textElement.text = Language.Get(localizationTextKey, "FUE");
    }

    public void HideTextBox()
    {
        textPanel.gameObject.SetActive(false);
    }
}
