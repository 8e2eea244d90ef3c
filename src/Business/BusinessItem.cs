/*
 * Shared base for every building kind. It holds catalogue data (price, build currency, level cap,
 * upgrade list) and a lifecycle state: Locked, then Available through Unlock, then Built through
 * Build, and back to AvailableFree through Remove. Subclasses supply Ready and GetCloudInfo and
 * may hook OnBuildAction, Action and CloudAction. The onUpgrade, onBuyProgress and onPlay
 * delegates let UI code react when level or upgrade progress changes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

namespace Business
{
	public abstract class BusinessItem
	{
		public enum State
		{
			Locked,
			Available,
			AvailableFree,
			Built
		}

		public enum Type
		{
			Food,
			Fun,
			Store
		}

		public enum BuildType
		{
			Big,
			Small
		}

		public string name;
		public GameObject businessBuildingPrefab;
		public BusinessBuilding businessBuilding;
		public int maxLvl;
		public int level;
		public Sprite storeIcon;
		public int price;
		public BuildType buildType;
		public Type type;
		public State state;
		public SoftCurrencyType currencyType;
		public int buildZoneID;
		public bool activeCloud;

		public List<UpgradableItemWithConditions> upgrades = new List<UpgradableItemWithConditions>();

		public UnityAction onBuyProgress;
		public UnityAction onLevelProgress;
		public UnityAction onPlay;
		public UnityAction onUpgrade;

		public virtual void Action()
		{
		}

		public virtual void CloudAction()
		{
		}

		public virtual void OnBuildAction()
		{
		}


		public abstract bool Ready();


		public abstract string GetCloudInfo();


		public void InitPrefab()
		{
			businessBuildingPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObject>("commonresources", "Business/BusinessPrefabs", name, "prefab", true);
		}


		/// <summary>
		/// The price is charged only when the item is not yet bought, so an item left AvailableFree
		/// by Remove is rebuilt at no cost. If the currency deduction fails, state is left
		/// unchanged and false is returned.
		/// </summary>
		public bool Build()
		{
			if (IsBought())
			{
				state = State.Built;
				OnBuildAction();

				return true;
			}
			else
			{
				if (MonoSingleton<GameController>.Instance.TrySubstractCurrency(price, currencyType))
				{
					state = State.Built;
					OnBuildAction();

					return true;
				}
			}

			return false;
		}

		public void Remove()
		{
			state = State.AvailableFree;

			// businessBuilding itself is dereferenced without a check, so it must be assigned
			// before Remove is called.
			if (businessBuilding.buildingObject != null)
			{
				UnityEngine.Object.Destroy(businessBuilding.buildingObject.gameObject);
			}
		}

		/// <summary>
		/// Built and AvailableFree both count as bought; that is what lets Build skip payment after
		/// a removal.
		/// </summary>
		public bool IsBought()
		{
			if (state == State.Built || state == State.AvailableFree)
			{
				return true;
			}

			return false;
		}

		public void Unlock()
		{
			state = State.Available;
		}

		public UpgradableItemWithConditions GetCurrentUpgradeItem()
		{
			// level indexes upgrades directly. With 3 upgrades, levels 0 to 2 return an entry and
			// level 3 returns null.
			if (level < upgrades.Count)
			{
				return upgrades[level];
			}

			return null;
		}

		public void IncreaseProgressByPlay()
		{
			UpgradableItemWithConditions currentUpgrade = GetCurrentUpgradeItem();
			// Each call replaces any earlier onPlay rather than appending to it. The callback
			// records this item as the build manager's current item and then clears the field.
			onPlay = () =>
			{
				MonoSingleton<GameController>.Instance.BuildManager.currentBusinessItem = this;
				onPlay = null;
			};

			// Precondition: an upgrade must exist for the current level, otherwise currentUpgrade
			// is null and this line throws.
			currentUpgrade.upgrade.PlayLevel(onPlay);
		}

		public void IncreaseProgressByBuy(Price price)
		{
			GetCurrentUpgradeItem().upgrade.TryIncreaseProgressByBuy(price, onBuyProgress);
		}

		public void Upgrade()
		{
			// level stays below maxLvl - 1. With maxLvl 3, level goes 0 to 1 to 2, and later calls
			// change nothing and fire no onUpgrade.
			if (level < maxLvl - 1)
			{
				level++;

				onUpgrade.SafeCall();
			}
		}
	}
}
