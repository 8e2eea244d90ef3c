/*
 * A shop item that sells a skin for a named building. Buying plays a cutscene read from
 * Shop/Cutscenes, then subscribes to the customize-building window's choice event. The choice
 * handler runs the base accept or cancel logic and then unsubscribes. Completing the purchase also
 * marks the matching skin option unlocked and purchased.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Shop
{
    [CreateAssetMenu(menuName = "Shop/BuildingShopItem")]
    public class BuildingShopItem : ShopItem
    {
        public string buildingName;
        public string skinName;

        public override string LocalizedBoughtText
        {
            get
            {
                return Language.Get("Buildings.Bought", "Shop");
            }
        }

        public override string LocalizedShopItemDescription
        {
            get
            {
                return Language.Get(key + ".Description", "Shop");
            }
        }

        public override void ShowCutsene()
        {
            ActionManager.Instance.ReadFromScriptableObject("Shop/Cutscenes", cutsceneObjectName, new Quest(), true);
            ActionManager.Instance.Start();
        }

        public override void ShowPopup()
        {
            UICustomizeBuildingShopWindow window = UIMainController.Instance.GetWindow<UICustomizeBuildingShopWindow>("CustomizeBuildingShop");
            // This subscription is paired with the removal in OnChoise, so one popup answer
            // reaches this item once.
            window.OnChoise += OnChoise;
        }

        public override void OnChoise(PopupCallbackType type)
        {
            // The base call runs Complete or Cancel before the handler is removed.
            base.OnChoise(type);
            UICustomizeBuildingShopWindow window = UIMainController.Instance.GetWindow<UICustomizeBuildingShopWindow>("CustomizeBuildingShop");
            window.OnChoise -= OnChoise;
        }

        public override void Complete()
        {
            // The skin unlock follows the base purchase step; ShopController.RepairItems applies
            // the same unlock to items already bought.
            base.Complete();

            UnlockSkin();
        }

        private void UnlockSkin()
        {
            Building building = GameController.Instance.Locations.GetBuildingByName(buildingName);
            // A skin name that is not among the building's options is ignored.
            if (building.SkinOptions.ContainsKey(skinName))
            {
                BuildingSkinOption skinOption = building.SkinOptions[skinName];
                skinOption.status = Status.unlocked;
                skinOption.Purchased = true;
            }
        }
    }
}
