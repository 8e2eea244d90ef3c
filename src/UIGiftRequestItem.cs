/*
 * Request row for a gift. It looks up the gift by pack and index, shows its pluralized name with
 * its value and an accept label, and places a copy of the gift prefab in the icon slot.
 */
using Gifts;
using UnityEngine;
using UnityEngine.UI;

public class UIGiftRequestItem : UIRequestItem
{
    public Image giftIcon;

    protected override void OnOriginSet()
    {
        GiftNode gift = GameController.Instance.AllGiftsPacks.GetPack(Origin.Pack).GetGift(Origin.Index);
        
        NameTextElement.text = 
            string.Format(LocalizationUtils.GetPluralized("Gift." + gift.giftName, "Match3", gift.Value), gift.Value);
        OperationTextElement.text = Language.Get("LivesInbox.ItemAcceptLabel", "Facebook");

        UIBaseGift newGift = gameObject.InstantiateClone(gift.GetPrefab(), giftIcon.transform);
        // The clone's own count text is hidden, and it is scaled to 0.8 of its size.
        newGift.text.gameObject.SetActive(false);
        newGift.transform.localScale = Vector2.one / 1.25f;
    }

    public override void OnButtonClick()
    {
        // Hands this row to the origin's click handler.
        Origin.OnItemClick.Invoke(this);
    }
}
