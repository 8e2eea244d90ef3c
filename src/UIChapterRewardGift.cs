/*
 * Chapter reward gift view. Its ChapterImage sprite is loaded on first use from the asset bundle
 * bundleName, at fullPath plus chapterSpriteName, and is cached after that.
 */
using Gifts;
using UnityEngine;

public class UIChapterRewardGift : UIBaseGift
{
    public string chapterSpriteName;
    public string bundleName;
    public string fullPath;

    private Sprite chapterImage;
    public Sprite ChapterImage
    {
        get
        {
            // If a load fails the field stays empty, so the next access tries again.
            if (!chapterImage)
                chapterImage = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>(bundleName, fullPath + chapterSpriteName);

            return chapterImage;
        }
    }

    public override GiftNode Origin 
    { 
        get => base.Origin;
        set
        {
            base.Origin = value;
        }
    }
}
