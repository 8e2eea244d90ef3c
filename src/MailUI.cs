/*
 * Base for the contents of the mail window: SetOrigin stores the MailInfo being shown, subclasses
 * fill their widgets from it, and the action button closes the MailPopup window.
 */
using TMPro;
using Mails;
using UnityEngine;
using UnityEngine.UI;
using Gifts;

public abstract class UIMailObject : MonoBehaviour
{
	MailInfo origin;

	public virtual void SetOrigin(MailInfo originInfo)
	{
		origin = originInfo;
	}

	public virtual MailInfo GetOrigin()
	{
		return origin;
	}

	public abstract void OnActionButtonClick();

	protected virtual void CloseWindow()
	{
		UIMailPopup mailPopup = UIMainController.Instance.GetWindow<UIMailPopup>("MailPopup");
		mailPopup.CloseWindow();
	}
}

public class UIMailWithPhoto : UIMailObject
{
	public TMP_Text letterText;
	public Image senderImage;
	public Image mainImage;

	/// <summary>
	/// The letter text uses key &lt;mail key&gt;.LetterText from the Mails sheet, so key fox gives
	/// fox.LetterText. Both sprites are loaded from the bundle and path stored on the MailWithPhoto
	/// entry.
	/// </summary>
	public override void SetOrigin (MailInfo originInfo)
	{
		MailWithPhoto info = originInfo as MailWithPhoto;
		base.SetOrigin(info);
        letterText.text = Language.Get(originInfo.key + ".LetterText", "Mails");
		senderImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>(info.senderIconBundle, info.senderIconPath, true);
		mainImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>(info.photoBundle, info.photoPath, true);
	}

	public override void OnActionButtonClick ()
	{
		CloseWindow();
	}
}
