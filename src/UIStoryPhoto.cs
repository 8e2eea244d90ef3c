/*
 * Shows one journal photo. An unlocked photo loads its sprite by name from the common asset bundle
 * and hides the lock overlay. A locked photo disables the image and shows the lock. When a text
 * element is assigned, the caption is localized from the Journal table.
 */
using UnityEngine;
using TMPro;

public class UIStoryPhoto : UIObject<StoryPhoto>
{
    public UnityEngine.UI.Image photoImage;
    public TMP_Text textElement;
    public GameObject goLocked;
    
    protected override void OnOriginSet()
    {
        UpdateImage();
    }

    public void UpdateImage()
    {
        if (Origin.Unlocked)
        {
            photoImage.enabled = true;
            // The sprite is looked up again on every call, so a refresh picks up a photo that has
            // just been unlocked.
            photoImage.sprite = AssetBundlesLoader.Instance.GetResourceAsset<Sprite>("commonresources", "StoryPhotos", Origin.SpriteName, "png", true);
            goLocked.SetActive(false);
        }
        else
        {
            photoImage.enabled = false;
            goLocked.SetActive(true); 
        }

        if (textElement != null)
        {
            textElement.text = Language.Get(Origin.TextKey, "Journal");
        }
    }
}
