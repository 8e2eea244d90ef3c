/// <summary>
/// Pooled list of journal friend views keyed by friend Id. UpdateContainer adds a view for each
/// journal friend not yet shown and refreshes every view's image and name.
/// </summary>
public class UIJournalFriendsContainer : UIContainerWithPool<UIJournalFriend, JournalFriend>
{
    protected override string GetKey(JournalFriend origin)
    {
        return origin.Id;
    }

    public void UpdateContainer()
    {
        var friends = MonoSingleton<GameController>.Instance.Journal.GetAllJournalFriends();
        foreach (var friend in friends)
        {
            if (!Contains(friend)) 
                Add(friend);
            
            GetByOrigin(friend).UpdateImage();
        }
    }
}
