/*
 * Pooled friend list keyed by friend user id and rebuilt from a list of friend info.
 */
using System.Collections.Generic;

public class UIFriendsContainer : UIContainerWithPool<UIFriend, Friend>
{
    protected override string GetKey(Friend origin)
    {
        return origin.UserInfo.Id;
    }

    public void UpdateContainer(List<FacebookActions.FriendInfo> list)
    {
        // All current elements go back to the pool, then one element is added per friend, skipping
        // repeated ids.
        DestroyAllInstances();
        foreach (FacebookActions.FriendInfo friendId in list)
        {
            Friend tmp = new Friend();
            tmp.UserInfo = friendId;
            tmp.Key = friendId.Id;

            if (!Contains(tmp))
            {
                Add(tmp);
            }
        }
    }

    protected override void DestroyInstance(UIFriend uiObject)
    {
        // Clears the picture so a reused element never shows another friend's icon.
        uiObject.iconImage.sprite = null;
        base.DestroyInstance(uiObject);
    }
}
