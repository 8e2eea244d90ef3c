/*
 * Shows a historical photo in one of three states based on its fragments. It shows a lock when all
 * fragments are locked, the full image when all are unlocked, and otherwise the fragment container
 * with the unlocked fragments.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHistoricalPhoto : UIObject<HistoricalPhoto>
{
    public GameObject goLock;
    public Image imageUnlocked;

    public UIPhotoFragmentsContainer fragmentsContainer;

    public void UpdateImage()
    {
        if (Origin.IsAllFragmentsLocked())
        {
            goLock.SetActive(true);
            imageUnlocked.gameObject.SetActive(false);
            fragmentsContainer.elementsRoot.gameObject.SetActive(false);
        }
        else if (Origin.IsAllFragmentsUnlocked())
        {
            goLock.SetActive(false);
            imageUnlocked.gameObject.SetActive(true);
            // The full image is looked up as Id/Id in the HistoricalPhotos folder, so an Id of
            // "p1" loads "p1/p1".
            imageUnlocked.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "HistoricalPhotos", Origin.Id + "/" + Origin.Id, "png");
            fragmentsContainer.elementsRoot.gameObject.SetActive(false);
        }
        else
        {
            goLock.SetActive(false);
            imageUnlocked.gameObject.SetActive(false);
            fragmentsContainer.elementsRoot.gameObject.SetActive(true);
            fragmentsContainer.UpdateContainer(Origin.GetUnlockedFragments());
        }
    }
}
