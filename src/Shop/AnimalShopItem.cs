/*
 * A shop item for animals. Its texts come from the Shop localization table, and buying it plays a
 * cutscene from the ScriptableObject named by cutsceneObjectName; Buy adds nothing to the base
 * purchase flow.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Shop
{
    [CreateAssetMenu(menuName = "Shop/AnimalShopItem")]
    public class AnimalShopItem : ShopItem
    {
        public override string LocalizedBoughtText
        {
            get
            {
                return Language.Get("Animals.Bought", "Shop");
            }
        }

        public override string LocalizedShopItemDescription
        {
            get
            {
                return Language.Get(key + ".Description", "Shop");
            }
        }

        public override void Buy(Price price)
        {
            base.Buy(price);
        }

        /// <summary>
        /// Loads the cutscene with a fresh Quest and starts it immediately; ShopItem.Buy calls this
        /// before ShowPopup.
        /// </summary>
        public override void ShowCutsene()
        {
            ActionManager.Instance.ReadFromScriptableObject(cutsceneObjectName, new Quest(), true);
            ActionManager.Instance.Start();
        }
    }
}
