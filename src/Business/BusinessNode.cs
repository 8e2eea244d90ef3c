/*
 * Holds the configuration shared by all business nodes, with coins as the default payment
 * currency. Each subclass turns it into its own kind of BusinessItem through GetBuilding.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Business
{
    public abstract class BusinessNode : Node
    {
        public string businessName;

        public int maxLvl;

        public int level;

        public int price;

        public BusinessItem.BuildType buildType;

        public BusinessItem.Type type;

        public BusinessItem.State state;

        public SoftCurrencyType currencyType = SoftCurrencyType.Coins;

        public List<UpgradableItemWithConditions> upgrades = new List<UpgradableItemWithConditions>();

        public abstract BusinessItem GetBuilding();
    }
}
