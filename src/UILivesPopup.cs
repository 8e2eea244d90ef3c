/*
 * Closes itself before opening the Facebook flows for sending or asking for lives; both actions
 * are virtual so subclasses can override them.
 */
using Assets.Scripts.Analytics;
using Facebook.Unity;
using UnityEngine;

public class UILivesPopup : UIPopupWindow {

	public override void OpenWindow()
	{
		base.OpenWindow();
    }

    public virtual void SendLives()
	{
		CloseWindow ();
		FacebookActions.TryOpenSendLives();
	}

	public virtual void AskForLives()
	{
		CloseWindow ();
		FacebookActions.TryOpenAskLives();
	}
}
