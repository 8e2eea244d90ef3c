/*
 * Day-complete reward popup. On open it creates one UI item per gift in the pack named from
 * chapter and day, with a plus separator between items, then sets up the share and normal button
 * panels. Closing reports Accepted, applies every gift, sends a reward analytics event for each,
 * destroys the created children and drops the cached pack.
 */
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class UIDayCompletedRewardPopup : UIPopupWindow
{
    public Transform layout;
    public GameObject plus;

    List<UIDayRewardGift> gifts;

    public string chapter;
    public int day;

    public GameObject buttonsBlock;
    public GameObject shareButtonsBlock;
    public UISharingFacebookButton shareButton;

    bool isSharing;

    Gifts.GiftsPack giftsPack = null;

    public string PackName
    {
        // For example, chapter "C1" and day 3 give "C1Day3Reward".
        get { return string.Format("{0}Day{1}Reward", chapter, day); }
    }

    public Gifts.GiftsPack GiftsPack
    {
        get
        {
            if (giftsPack == null)
                giftsPack = MonoSingleton<GameController>.Instance.AllGiftsPacks.GetPack(PackName) as Gifts.GiftsPack;
            return giftsPack;
        }
    }

    [ContextMenu("Open Window")]
    public override void OpenWindow()
    {
        base.OpenWindow();

        gifts = new List<UIDayRewardGift>();

        var counter = 0;
        foreach (var gift in GiftsPack.giftList)
        {
            var item = gameObject.InstantiateClone<UIBaseGift>(gift.GetPrefab(), layout, Sibling.SetAsLastSibling);
            item.Origin = gift;
            counter++;
            // A plus goes only between items, so three gifts get two pluses.
            if (counter < GiftsPack.giftList.Count)
                gameObject.InstantiateClone<Transform>(plus.transform, layout, Sibling.SetAsLastSibling);
        }

        // With sharing enabled, this first switch shows the share block and flips isSharing to
        // false. The share callback switches again and shows the normal buttons.
        isSharing = true;
        SwitchButtonsPanel();
        SetShareButton();
    }

    private void SetShareButton()
    {
        if (shareButton)
        {
            shareButton.SetLinkLocation(chapter, day);
            shareButton.callback = result =>
            {
                SwitchButtonsPanel();
            };
        }
    }

    public void SwitchButtonsPanel()
    {
        if (MonoSingleton<GameController>.Instance.GameSettings.sharingSettings.enableZooShare)
        {
            buttonsBlock.SetActive(!isSharing);
            shareButtonsBlock.SetActive(isSharing);
            isSharing = !isSharing;
        }
        else
        {
            buttonsBlock.SetActive(true);
            shareButtonsBlock.SetActive(false);
        }
    }

    public override void CloseWindow()
    {
        // The callback fires before the gifts are applied and the items are destroyed.
        _callback(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
        base.CloseWindow();

        foreach (var gift in GiftsPack.giftList)
        {
            gift.ApplyGift();
            CommonEventsSender.Reward(Gifts.GiftAnaliticsUtils.GetProductNameByGift(gift), "location", "location_competed_" + chapter, 0, gift.Value);
        }
        
        for (int i = 0; i  < layout.childCount; i++)
        {
            Destroy(layout.GetChild(i).gameObject);
        }

        // Cleared so the next open looks up PackName again, in case chapter or day changed.
        giftsPack = null;
    }
}
