/// <summary>
/// Data for one journal animal area: its unlock state, level counters, a sprite name chosen by
/// unlock state, and localized texts looked up by id.
/// </summary>
public class JournalAnimalArea
{
    public string Id { get; set; }

    public bool Unlocked { get; set; }

    public string UnlockedSprite { get; set; }

    public string LockedSprite { get; set; }

    public int MaxLevels { get; set; }

    public int CurrentLevel { get; set; }

    public string CurrentSpriteName
    {
        get
        {
            return Unlocked ? UnlockedSprite : LockedSprite;
        }
    }

    public string LocalizedName
    {
        get
        {
            // Example: Id "forest" builds the key AnimalArea.forest.Name, passed with "Journal" as
            // the second argument.
            return Language.Get(string.Format("AnimalArea.{0}.Name", Id), "Journal");
        }
    }

    public string UnavailableName
    {
        get
        {
            return Language.Get("AnimalArea.Unavailable.Name", "Journal");
        }
    }

    public string LocalizedDescription
    {
        get
        {
            return Language.Get(string.Format("AnimalArea.{0}.Desc", Id), "Journal");
        }
    }
}
