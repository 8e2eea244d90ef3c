/*
 * Placement panel used while the build manager is in build mode. Each left click is raycast into
 * the scene, and a hit on an empty BuildZone whose type matches the pending building's buildType
 * enables Confirm and Cancel and moves the translucent building onto that zone. Confirm, Cancel
 * and Remove restore the HUD and then defer to BuildManager. Opening the panel hides the game
 * window's bottom elements and closes the business cloud layer, and closing reopens it, so clouds
 * stay hidden during placement.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Business
{
	public class UIBuildPanel : UIBaseWindow
	{
		public Transform buildPanelRoot;
		public Button confirmBtn;
		public Button cancelBtn;
		public Button removeBtn;

		void Start()
		{
		}

		void Update()
		{
			if (MonoSingleton<GameController>.Instance.BuildManager.buildMode)
			{
				if (Input.GetMouseButtonDown(0))
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;

					// Physics.Raycast only hits 3D colliders. A click that hits nothing, or hits
					// something other than a suitable zone, leaves the buttons unchanged.
					if (Physics.Raycast(ray, out hit))
					{
						BuildZone tZone = hit.collider.GetComponent<BuildZone>();
						// The zone type must equal the building's BuildType, so Big buildings go
						// only on Big zones and Small buildings only on Small zones.
						if (tZone != null && tZone.empty && tZone.type == MonoSingleton<GameController>.Instance.BuildManager.businessBuilding.item.buildType)
						{
							ConfirmSetInteractable(true);
							CancelSetInteractable(true);

							MonoSingleton<GameController>.Instance.BuildManager.businessBuilding.SetTransperent();
							MonoSingleton<GameController>.Instance.BuildManager.businessBuilding.SetBuildZone(tZone);

						}
					}
				}
			}
		}

		public void Confirm()
		{
			ShowHUD();

			MonoSingleton<GameController>.Instance.BuildManager.ConfirmBuild();
		}

		public void Cancel()
		{
			ShowHUD();

			MonoSingleton<GameController>.Instance.BuildManager.Cancel();
		}

		public void Remove()
		{
			ShowHUD();

			MonoSingleton<GameController>.Instance.BuildManager.Remove();
		}

		public void ShowHUD()
		{
			// The window's existence is checked before fetching it, so ShowHUD does nothing when
			// "GameUI" is absent.
			if (UIMainController.Instance.HasWindow("GameUI"))
			{
				UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
				if (gameUI != null)
				{
					gameUI.ShowHUD();
				}
			}
		}

		public void ConfirmSetInteractable(bool value)
		{
			confirmBtn.interactable = value;
		}

		public void ConfirmSetActive(bool value)
		{
			confirmBtn.gameObject.SetActive(value);
		}

		public void CancelSetInteractable(bool value)
		{
			cancelBtn.interactable = value;
		}

		public void CancelSetActive(bool value)
		{
			cancelBtn.gameObject.SetActive(value);
		}

		public void RemoveSetInteractable(bool value)
		{
			removeBtn.interactable = value;
		}

		public void RemoveSetActive(bool value)
		{
			removeBtn.gameObject.SetActive(value);
		}

		public override void OpenWindow()
		{
			base.OpenWindow();
			// Unlike ShowHUD, this line assumes the "GameUI" window exists.
			UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideBottomElements(UIAnimationMode.Default);

			if (UIBusinessCloudManager.Instance != null)
			{
				UIBusinessCloudManager.Instance.CloseWindow();
			}
		}

		public override void CloseWindow()
		{
			base.CloseWindow();

			if (UIBusinessCloudManager.Instance != null)
			{
				UIBusinessCloudManager.Instance.OpenWindow();
			}
		}
	}
}
