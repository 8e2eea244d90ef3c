/*
 * Shows a mail with rewards. SetOrigin reads the letter text from the mail's key, places each
 * gift's prefab in the layout with a plus sign between neighbours, and sets the sender icon from
 * an asset bundle. It also stores the pack, so SetOrigin must run before the action button, which
 * applies every gift in that pack and then closes the window.
 */
using Gifts;
using Mails;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMailWithRewards : UIMailObject
{
    public TMP_Text letterText;
    public Image senderImage;
    public Transform layout;
    public TMP_Text plus;

    private GiftsPack pack;

    public override void SetOrigin(MailInfo originInfo)
    {
        MailWithRewards info = originInfo as MailWithRewards;
        base.SetOrigin(info);
        letterText.text = Language.Get(info.key + ".LetterText", "Mails");

        pack = info.giftsPack as GiftsPack;
        for(int i = 0, j = pack.giftList.Count; i < j; i++)
        {
            gameObject.InstantiateClone(pack.GetGift(i).GetPrefab(), layout, Sibling.SetAsLastSibling);
            // For three gifts the layout gets gift, plus, gift, plus, gift: j - 1 = 2 pluses, and
            // none after the last gift.
            if (i < j - 1)
            {
                TMP_Text tmp = gameObject.InstantiateClone(plus, layout, Sibling.SetAsLastSibling);
                tmp.gameObject.SetActive(true);
            }
        }
        senderImage.sprite = AssetBundlesLoader.Instance.GetBundleAsset<Sprite>(info.senderIconBundle, info.senderIconPath, true);
    }

    public override void OnActionButtonClick()
    {
        for(int i = 0, j = pack.giftList.Count; i < j; i++)
        {
            pack.GetGift(i).ApplyGift();
        }
        CloseWindow();
    }
}
