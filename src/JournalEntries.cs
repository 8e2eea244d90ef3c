/*
 * Plain data types that the journal controller fills from XML, with computed properties that pick
 * a sprite or localized text from the stored fields.
 */
using UnityEngine;

public class JournalFriend
{
    public string Id { get; set; }
    public bool Unlocked { get; set; }
    public string UnlockedSprite { get; set; }
    public string LockedSprite { get; set; }

    /// <summary>
    /// Picks the sprite by unlock state. LocalizedName reads key JournalFriends.&lt;Id&gt;.Name
    /// from the Journal sheet; for example, Id fox gives JournalFriends.fox.Name.
    /// </summary>
    public string CurrentSpriteName { get { return Unlocked ? UnlockedSprite : LockedSprite; } }
    public string LocalizedName { get { return Language.Get(string.Format("JournalFriends.{0}.Name", Id), "Journal"); } }
    public string UnavailableName { get { return Language.Get("JournalFriends.Unavailable.Name", "Journal"); } }
    public string LocalizedDescription { get { return Language.Get(string.Format("JournalFriends.{0}.Desc", Id), "Journal"); } }
}

public class PhotoFragment
{
	public string Id { get; set; }
	public string SpriteName { get; set; }
	public FragmentSize Size { get; set; }
	public int PointX { get; set; }
	public int PointY { get; set; }
	public bool Rotated { get; set; }
	public bool Unlocked { get; set; }
    public string HistoricalPhotoId { get; set; }

    /// <summary>
    /// Loaded on every access from folder HistoricalPhotos/&lt;HistoricalPhotoId&gt; in
    /// commonresources, so HistoricalPhotoId must be set first.
    /// </summary>
    public Sprite Sprite { get { return MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "HistoricalPhotos/" + HistoricalPhotoId, SpriteName, "png", true); } }
}

public class StoryPhoto
{
    public string Id { get; set; }
    public bool Unlocked { get; set; }
    public string TextKey { get; set; }
    /// <summary>
    /// Story photo sprites share their entry's id.
    /// </summary>
    public string SpriteName { get { return Id; } }
}
