/// <summary>
/// Opening subscribes to FacebookActions.OnFbLogin, so any login result, true or false, closes the
/// window. It also starts a coroutine that calls OpenCallBack, if set, 0.23 seconds later.
/// CloseWindow unsubscribes the handler after the base close.
/// </summary>
public class UIFacebookBackGround : UIBaseWindow
{
	public System.Action OpenCallBack;

	public override void OpenWindow()
	{
		base.OpenWindow();
		FacebookActions.OnFbLogin += this.CloseFbNativeLoginWindowCallBack;
		base.StartCoroutine(this.WaitForOpen());
	}

	private System.Collections.IEnumerator WaitForOpen()
	{
		yield return new UnityEngine.WaitForSeconds(0.23f);
		if (this.OpenCallBack != null)
		{
			this.OpenCallBack();
		}
		yield break;
	}

	public void CloseFbNativeLoginWindowCallBack(bool result)
	{
		this.CloseWindow();
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		FacebookActions.OnFbLogin -= this.CloseFbNativeLoginWindowCallBack;
	}
}
