/*
 * Mail popup that shows the text for the key given to SetModel. It plays a star animation half a
 * second after opening and runs the close action before closing.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIMailPopup : UIPopupWindow
{

    public Transform window_base;

    public UIMailWithText source;

    [SerializeField]
    private Animation starsAnimation;

    private const float OpenWindowTime = 0.5f;

    private Action _onCloseAction;
    private Coroutine _starsCorutine;

    public override void OpenWindow()
    {
        base.OpenWindow();
        _starsCorutine = StartCoroutine(StarsCorutine());
    }

    public override void CloseWindow()
    {
        if (_onCloseAction != null)
        {
            _onCloseAction();
        }
        base.CloseWindow();
        starsAnimation.gameObject.SetActive(false);
        // Stopping the coroutine keeps the stars from turning on when the popup closes within the
        // half-second delay.
        if (_starsCorutine != null)
            StopCoroutine(_starsCorutine);
    }

    public void SetModel(string key, Action onCloseAction = null)
    {
        _onCloseAction = onCloseAction;
        source.SetKey(key);
    }

    IEnumerator StarsCorutine()
    {
        starsAnimation.gameObject.SetActive(false);
        yield return new WaitForSeconds(OpenWindowTime);
        starsAnimation.gameObject.SetActive(true);
        starsAnimation.Play();
    }
}
