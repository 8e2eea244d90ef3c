/*
 * Shares a screenshot of the zoo. Opening shows the button block, and the settings decide which
 * share buttons appear. Submit hides the buttons and starts a coroutine. The coroutine briefly
 * renders the UI canvas through the main camera so that it appears in the capture. It waits for
 * SharingManager to produce the texture, then puts the canvas back and shows the result as a
 * sprite in the preview block. Decline and Escape both run OnCloseWindow, which hides every block
 * and switches away from this window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class UIZooShareWindow : UIShareWindow
{
	public UITweenMoveAnimation buttonsBlockTrans;
	public UITweenMoveAnimation logoBlockTrans;
	public UITweenMoveAnimation windowBlockTrans;
	public TMP_Text titleText;
	public UnityAction onCaptureScreenShot;

	public GameObject sharingButton;
	public GameObject sharingToFacebookButton;

	/// <summary>
	/// Sorting order given to the UI canvas during capture, so it draws above other canvases on
	/// that camera.
	/// </summary>
	public int maxCameraSortOrder = 100;
	
	public override void OpenWindow()
	{
		base.OpenWindow();

		OnOpenWindow();

		GameSettings gameSettings = GameController.Instance.GameSettings;
        sharingButton.SetActive(gameSettings.sharingSettings.enableShare);
        sharingToFacebookButton.SetActive(gameSettings.sharingSettings.enableFBShare);
    }

    /// <summary>
    /// Replaces the base escape handling completely, because the base method is not called.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
	{
		OnCloseWindow();
	}

	protected override void OnOpenWindow()
	{
		buttonsBlockTrans.ShowElement();
	}

	protected override void OnCloseWindow()
	{
		logoBlockTrans.HideElement();
		buttonsBlockTrans.HideElement();
		windowBlockTrans.HideElement();

		// Passing an empty name switches away from this window without naming a target.
		SwitchWindow(string.Empty);
	}

	public virtual void OnSubmitButtonAction()
	{
		buttonsBlockTrans.HideElement();
		StartCoroutine(ScreenShotCoroutine());
	}
	
	public virtual void OnDeclineButtonAction()
	{
		OnCloseWindow();
	}
	
	protected virtual IEnumerator ScreenShotCoroutine()
	{
		// The logo is shown and the buttons are hidden at once, with no tween, so the capture
		// contains the logo but no controls.
		logoBlockTrans.ShowElement(UIAnimationMode.Immediate);
		buttonsBlockTrans.HideElement(UIAnimationMode.Immediate);
		
		var canvas = UIMainController.Instance.GetComponent<Canvas>();
		
		// An overlay canvas is not rendered by any camera and would be missing from a camera
		// capture. Switching to camera space puts the UI into the main camera's image.
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = CameraController.Instance.MainCamera;
		int previousSortingOrder = canvas.sortingOrder;
		canvas.sortingOrder = maxCameraSortOrder;
		
		// Lets outside code change the scene just before the capture.
		EventHelper.SafeCall(onCaptureScreenShot);
		
		// Execution waits here until the capture coroutine finishes. The callback stores the
		// captured image in the texture field, and the image is saved to path.
		yield return StartCoroutine(MonoSingleton<SharingManager>.Instance.GetScreenShot(path, CameraController.Instance.MainCamera, true, (result) =>
			                                                                                                                               {
				if (texture != null)
				{
					Destroy(texture);
				}
				texture = result;
			}));
		
		// The render mode and sorting order are restored. The world camera set above stays as
		// it is.
		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		canvas.sortingOrder = previousSortingOrder;
		
		// The sprite covers the whole texture, with its pivot at the centre and 100 pixels per
		// unit. For example, a 1080x1920 capture becomes a sprite 10.8 by 19.2 units.
		mainImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100.0f);
		
		logoBlockTrans.HideElement(UIAnimationMode.Immediate);
		windowBlockTrans.ShowElement();
	}
}
