/*
 * Window that spawns clouds. Every frame it scans the build manager's items, and for each Built
 * item that is Ready and has no active cloud it clones the hidden template, applies the item's
 * store icon when one is set, and initialises the cloud. UIBusinessCloud.Init sets activeCloud, so
 * the next frame does not spawn a second cloud for the same item.
 */
using UnityEngine;

namespace Business
{
	public class UIBusinessCloudManager : UIBaseWindow
	{
		public GameObject cloudUITemplate;
		public static UIBusinessCloudManager Instance;

		void Awake()
		{
			Instance = this;
		}

		void Start()
		{
			cloudUITemplate.SetActive(false);
		}

		public void Update()
		{
			UpdateBtns();
		}

		public void UpdateBtns()
		{
			// These guards let Update run safely before GameController, BuildManager or its item
			// list exist.
			if (!MonoSingleton<GameController>.HasInstance)
			{
				return;
			}

			if (MonoSingleton<GameController>.Instance.BuildManager == null)
			{
				return;
			}

			if (MonoSingleton<GameController>.Instance.BuildManager.items == null)
			{
				return;
			}

			foreach (BusinessItem item in MonoSingleton<GameController>.Instance.BuildManager.items)
			{
				if (item.state == BusinessItem.State.Built)
				{
					if (item.activeCloud == false && item.Ready() == true)
					{
						UIBusinessCloud uiClone = cloudUITemplate.InstantiateClone<UIBusinessCloud>(cloudUITemplate.GetComponent<UIBusinessCloud>());
						uiClone.gameObject.SetActive(true);
						if (item.storeIcon)
						{
							uiClone.Icon.sprite = item.storeIcon;
						}

						uiClone.Init(item, item.businessBuilding.incomeBtnOffset);
					}
				}
				else
				{
					// Clearing the flag for items that are not Built means a later rebuild can get
					// a fresh cloud.
					item.activeCloud = false;
				}
			}
		}
	}
}
