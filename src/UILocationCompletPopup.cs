/*
 * Location-complete popup that captures the current main-camera view as a sprite for contentImage
 * when it opens. It offers a Facebook link share and runs the action given to SetModel when it
 * closes.
 */
using System;
using System.Collections;
using Assets.Scripts.Analytics;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UILocationCompletPopup : UIPopupWindow {

    public Image contentImage;

    private Action _onCloseAction;

    private Sprite _capturedSprite;

    [ContextMenu("OpenWindow")]
    public override void OpenWindow()
    {
        base.OpenWindow();
        // The coroutine is started on the InvokeHelper instance rather than on this popup.
        MonoSingleton<InvokeHelper>.Instance.StartCoroutine(GetScreenShot());
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        if (_onCloseAction != null)
        {
            _onCloseAction();
        }
    }

    public void Share()
    {
        FB.ShareLink(
            new System.Uri("https://files.example/shared/n.jpg?dl=1"),
            "Title",
            "Content",
            new Uri("https://files.example/shared/n.jpg?dl=1"),
            ShareCallback);
    }

    public void SetModel(Action onCloseAction)
    {
        this._onCloseAction = onCloseAction;
    }

    private IEnumerator GetScreenShot()
    {
        // Waits for the end of the frame so the capture holds a fully drawn frame.
        yield return new WaitForEndOfFrame();
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        Camera.main.targetTexture = rt;
        Camera.main.Render();
        // ReadPixels reads from the active render texture, so that must be set first. Both targets
        // are reset afterwards so the camera draws to the screen again.
        RenderTexture.active = rt;
        Texture2D savedScreen = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        savedScreen.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        savedScreen.Apply();
        if (_capturedSprite != null)
        {
            Destroy(_capturedSprite.texture);
            Destroy(_capturedSprite);
        }
        _capturedSprite = Sprite.Create(savedScreen, new Rect(0, 0, savedScreen.width, savedScreen.height), new Vector2(0.5f, 0.5f));
        this.contentImage.sprite = _capturedSprite;
        RenderTexture.active = null;
        Camera.main.targetTexture = null;
        Destroy(rt);
    }

    private void ShareCallback(IShareResult result)
    {
    }
}
