/*
 * Shows a journal friend's current sprite and name, refreshed whenever Origin is set. The
 * localized name appears only once the friend is unlocked, and UnavailableName is shown before
 * that.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIJournalFriend : UIObject<JournalFriend>
{
	public Image photoImage;
	public TMPro.TMP_Text textElement;
	
	protected override void OnOriginSet()
	{
		UpdateImage();
	}

	public void UpdateImage()
	{
		photoImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "JournalFriends", Origin.CurrentSpriteName, "png");
		textElement.text = Origin.Unlocked ? Origin.LocalizedName : Origin.UnavailableName;
	}
}
