/*
 * Store window controller. At Start it creates one UISlot per build-manager item from a template,
 * fills the slot's text from Language and its icons from asset bundles, and wires the slot buttons
 * and the item's onUpgrade and onBuyProgress delegates so slots refresh. Buy, ReBuild and Move
 * close the journal window and hand the item to BuildManager. OnEnable refreshes prices and
 * localized text and clears the business notifiers. Instance is assigned in Awake, so the most
 * recently awakened store is the one referenced.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

namespace Business
{
	public class BusinessStore : MonoBehaviour
	{
		private BuildManager _buildManager;
		public GameObject slotUITemplate;
		public Transform root;
		public static BusinessStore Instance;

		private List<UISlot> _slotsList;

		public UIQuestJournalWindow journalWindow;

		public List<Sprite> typeIcons;

		void Awake()
		{
			Instance = this;
		}

		void Start()
		{
			_buildManager = MonoSingleton<GameController>.Instance.BuildManager;

			InitSlots();
			UpdateStoreInfo();
		}


		public void InitSlots()
		{
			foreach (BusinessItem item in MonoSingleton<GameController>.Instance.BuildManager.items)
			{
				UISlot slot = slotUITemplate.InstantiateClone<UISlot>(slotUITemplate.GetComponent<UISlot>(), root, Sibling.SetAsLastSibling);
				slot.price.text = item.price.ToString();

				slot.title.text = Language.Get(string.Format("{0}.Title", item.name), "Business");
				slot.description.text = Language.Get(string.Format("{0}.Description", item.name), "Business");

				Sprite icon = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "Business", item.name, "png", true);
				// The type icon is matched by sprite name against the Type enum name; for example,
				// Type.Food needs a sprite named "Food" in typeIcons.
				Sprite type = typeIcons.Find(x => x.name.Equals(item.type.ToString()));

				// A missing icon is only logged, and the slot keeps whatever sprite the template
				// had.
				if (icon == null)
				{
					Debug.LogError("Asset Bundle Business Icon with name " + item.name + " not found!");
				}
				else
				{
					slot.icon.sprite = icon;
				}

				if (type == null)
				{
					Debug.LogError("Asset Bundle Business Type Icon with name " + item.type.ToString() + " not found!");
				}
				else
				{
					slot.typeIcon.sprite = type;
				}

				// Each listener and callback captures this per-item local, so every slot acts on
				// its own item.
				BusinessItem bi = item;
				
				slot.buyBtn.onClick.AddListener(() => slot.Buy(bi));
				slot.moveBtn.onClick.AddListener(() => slot.Move(bi));
				slot.incomeBtn.onClick.AddListener(() => slot.MakeAction(bi));
				slot.reBuildBtn.onClick.AddListener(() => slot.ReBuild(bi));

				slot.item = bi;

				// += appends to the item's delegate, so running InitSlots a second time would
				// refresh and rebuild twice on each upgrade.
				slot.item.onUpgrade += () =>
				{
					// On upgrade, the pending cloud output is collected first; the slots are then
					// refreshed, and ReBuild closes the store and restarts placement.
					slot.item.CloudAction();

					UpdateStoreInfo();
					ReBuild(slot.item);
				};
				slot.item.onBuyProgress += () => UpdateStoreInfo();


				// The list is created only when the first slot is added. With no items it stays
				// null, and UpdateStoreInfo returns early.
				if (_slotsList == null)
				{
					_slotsList = new List<UISlot>();
				}

				_slotsList.Add(slot);
			}
		}

		/// <summary>
		/// OnEnable can run before Start, while _slotsList is still null, which is why the list is
		/// checked first.
		/// </summary>
		void OnEnable()
		{
			if (_slotsList != null)
			{
				for (int i = 0, iLen = _slotsList.Count; i < iLen; i++)
				{
					UISlot current = _slotsList[i];
					// Slot i is paired with items[i], so the item list must keep the same order
					// and count it had when InitSlots ran.
					BusinessItem item = MonoSingleton<GameController>.Instance.BuildManager.items[i];
					current.price.text = item.price.ToString();

					current.title.text = Language.Get(string.Format("{0}.Title", item.name), "Business");
					current.description.text = Language.Get(string.Format("{0}.Description", item.name), "Business");
				}
			}

			UpdateStoreInfo();

			foreach (BusinessItem item in MonoSingleton<GameController>.Instance.BuildManager.items)
			{
				MonoSingleton<GameController>.Instance.UINotificationController.RemoveNotifier(UINotificationNames.Names.BusinessNode, item.name);
			}
		}

		public void OpenStore()
		{
			journalWindow.OpenWindow();
		}

		public void CloseStore()
		{
			journalWindow.CloseWindow();
		}

		public void Buy(BusinessItem item)
		{
			// Only the balance is checked here. No currency is taken; BusinessItem.Build is where
			// the price is deducted.
			if (MonoSingleton<GameController>.Instance.GetCurrency(item.currencyType) < item.price)
			{
				UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup").OpenWindow();

				return;
			}

			CloseStore();
			_buildManager.StartBuild(item);
		}

		/// <summary>
		/// Unlike Buy, ReBuild does no balance check.
		/// </summary>
		public void ReBuild(BusinessItem item)
		{
			CloseStore();
			_buildManager.StartBuild(item);
		}

		public void MakeAction(BusinessItem item)
		{
			item.Action();
		}

		public void Move(BusinessItem item)
		{
			CloseStore();
			_buildManager.StartMove(item);
		}

		public void UpdateStoreInfo()
		{
			if (_slotsList == null)
			{
				return;
			}

			foreach (UISlot slot in _slotsList)
			{
				slot.UpdateSlotInfo();
			}
		}
	}
}
