/*
 * Chapter reward popup. On open it shows the image and value of the first gift in the pack named
 * after the chapter, so chapter "Ch2" gives "Ch2Reward". Closing grants that gift and reports
 * Accepted.
 */
using Assets.Scripts.Analytics;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIChapterCompletedRewardPopup : UIPopupWindow
{
    public string chapter;

    Gifts.GiftsPack giftsPack;
    public TMP_Text cost;
    public Image contentImage;

    Gifts.GiftNode gift;

    public string PackName
    {
        get { return string.Format("{0}Reward", chapter); }
    }

    public Gifts.GiftsPack GiftsPack
    {
        get
        {
            // Looked up once and then cached. The as cast yields null if the pack is not a
            // GiftsPack.
            if (giftsPack == null)
                giftsPack = MonoSingleton<GameController>.Instance.AllGiftsPacks.GetPack(PackName) as Gifts.GiftsPack;
            return giftsPack;
        }
    }

    [ContextMenu("OpenWindow")]
    public override void OpenWindow()
    {
        base.OpenWindow();
        gift = GiftsPack.GetGift(0);
        contentImage.sprite = (gift.GetPrefab() as UIChapterRewardGift).ChapterImage;
        cost.text = gift.Value.ToString();
    }

    public override void CloseWindow()
    {
        // Relies on OpenWindow having set gift and on a callback being present, since neither is
        // checked here.
        gift.ApplyGift();
        _callback(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
        base.CloseWindow();
    }
}
