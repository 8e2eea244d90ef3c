/*
 * Sets one shop item's status through ShopController, keyed by ShopItemKey, and finishes within
 * the same Start call. ForceFinish applies the same status, so a skipped action still changes the
 * shop.
 */
using Assets.Scripts.Quests;
using Shop;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	class ActionShopItemStatusSet : ActionBase
	{

        public string ShopItemKey;
        public Shop.Status Status;

	    public override void Start()
        {
	        base.Start();
            UnlockShopItem();
	        Finish();
	    }


	    public override void Update()
	    {
	    }

	    public override void Finish()
	    {
            base.Finish();
        }

	    public override void ForceFinish()
	    {
	        base.ForceFinish();
            UnlockShopItem();
	    }

        public void UnlockShopItem()
        {
            ShopController.Instance.SetShopItemStatus(ShopItemKey, Status);
        }
    }
}
