/*
 * Mail popup that lays out one prefab per mail reward, with a plus sign between neighbouring
 * rewards.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMultiRewardPopup : UIBaseMailPopup
{
    public UIAdvancedLayoutGroup layourGroup;

    List<UIRewardItem> _rewardItems = new List<UIRewardItem>();
    List<GameObject> _plusItems = new List<GameObject>();

    protected override void SetMail(Mail mail)
    {
        base.SetMail(mail);

        // Views left from a previous mail are destroyed first, so the layout only holds this
        // mail's rewards.
        foreach(var item in _rewardItems)
        {
            Destroy(item.gameObject);
        }
        _rewardItems.Clear();

        foreach(var item in _plusItems)
        {
            Destroy(item);
        }

        _plusItems.Clear();

        int i = 0;

        foreach (MailRewardBase reward in mail.Rewards)
        {
            // A plus goes before every reward except the first, so three rewards give reward,
            // plus, reward, plus, reward.
            if(i != 0)
            {
                var plusPrefab = ResourceManager.GetResource<GameObject>("RewardPrefabs", "DayCompletePlus");
                var plus = GameObject.Instantiate(plusPrefab);
                plus.transform.SetParent(layourGroup.transform, false);
                _plusItems.Add(plus);
            }

            GameObject go = ResourceManager.GetResource<GameObject>("RewardPrefabs", reward.GetUIPrefabName());
            UIRewardItem item = GameObject.Instantiate(go).GetComponent<UIRewardItem>();
            item.SetReward(reward);
            // Passing false keeps the prefab's local layout values under the group instead of its
            // world position.
            item.transform.SetParent(layourGroup.transform, false);
            _rewardItems.Add(item);

            i++;
        }

        layourGroup.RebuildLayout();
    }
}
