/*
 * Controls placing, moving and removing business buildings on the city map. The constructor looks
 * up the build panel and disables its buttons. Init collects the BuildZone components under the
 * BuildingZones object and creates one business item per node of the loaded BusinessSettings;
 * LoadBuildings then spawns a building for each built item. StartBuild places a building directly
 * when its type has exactly one zone, or else enters build mode and colours the empty zones.
 * ConfirmBuild, Cancel and Remove end build mode, reset the panel and zones, and then build,
 * restore or remove the item held in the shared businessBuilding field.
 */
using System;
using System.Collections.Generic;
using Match3Engine;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Business
{
    public class BuildManager
    {
        private bool _available;

        public Action<bool> OnChangeAvailable;

        public bool upgradeFUEWatched;

        public List<BuildZone> zones;
        public List<BusinessItem> items;

        public bool buildMode;

        /// <summary>
        /// The building most recently spawned or picked by LoadBuildings, StartBuild or StartMove;
        /// Cancel, ConfirmBuild and Remove act on it.
        /// </summary>
        public BusinessBuilding businessBuilding;

        private UIBuildPanel _buildPanel;

        /// <summary>
        /// The zone the building stood on when StartMove began, used by Cancel to put a built
        /// building back.
        /// </summary>
        private BuildZone _lastBuildZone;

        /// <summary>
        /// Item whose current upgrade receives match-3 progress; null skips the update.
        /// </summary>
        public BusinessItem currentBusinessItem;

        public BusinessSettings settings;

        /// <summary>
        /// Every set raises OnChangeAvailable with the new value, even when it did not change.
        /// </summary>
        public bool available
        {
            get { return _available; }
            set
            {
                _available = value;

                if (OnChangeAvailable != null)
                    OnChangeAvailable(value);
            }
        }

        /// <summary>
        /// Without a panel, for example outside the city scene, this logs and leaves _buildPanel
        /// null; later methods retry the lookup before using it.
        /// </summary>
        public BuildManager()
        {
            GetBuildPanel();

            if (_buildPanel == null)
            {
                Debug.LogException(new NullReferenceException("Cant find build panel, maybe init in match3 scene"));
                return;
            }

            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
        }

        public void Init()
        {
            var zonesGO = GameObject.Find("BuildingZones");
            if (zonesGO == null)
            {
                Debug.LogException(new NullReferenceException("Cant find BuildingZones, maybe init in match3 scene"));
                return;
            }

            // GetComponentsInChildren also picks up a BuildZone on BuildingZones itself and skips
            // inactive children by default.
            zones = new List<BuildZone>(zonesGO.transform.GetComponentsInChildren<BuildZone>());

            LoadItemsList();
        }

        /// <summary>
        /// Replaces the item list with fresh items built from the BusinessSettings asset, one per
        /// node in order.
        /// </summary>
        public void LoadItemsList()
        {
            items = new List<BusinessItem>();

            settings = MonoSingleton<AssetBundlesLoader>.Instance.GetBusinessPackSettingsAsset(null, "BusinessSettings");
            settings.SetBusinessItems(items);
        }

        /// <summary>
        /// load buildings on city match3 map
        /// </summary>
        public void LoadBuildings()
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item.state == BusinessItem.State.Built)
                    {
                        // A built item with zone id 0 is turned back into AvailableFree and gets
                        // no building.
                        if (item.buildZoneID == 0)
                        {
                            item.state = BusinessItem.State.AvailableFree;
                            continue;
                        }

                        // Each built item gets its own instance; businessBuilding ends up pointing
                        // at the last one spawned.
                        businessBuilding =
                            UnityEngine.Object.Instantiate(item.businessBuildingPrefab).GetComponent<BusinessBuilding>();
                        item.businessBuilding = businessBuilding;
                        businessBuilding.item = item;

                        businessBuilding.SetVisible();

                        var zone = FindBuildZoneByID(item.buildZoneID);
                        // With no zone of the saved id, the building stays where the prefab placed
                        // it.
                        if (zone != null)
                            businessBuilding.SetBuildZone(zone);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first item with that name, or null when none matches or the list is not
        /// loaded.
        /// </summary>
        public BusinessItem GetItemWithName(string name)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item.name == name)
                        return item;
                }
            }

            return null;
        }

        public BuildZone FindBuildZoneByID(int id)
        {
            if (zones != null)
            {
                foreach (var buildZone in zones)
                {
                    if (buildZone.id == id)
                        return buildZone;
                }
            }

            return null;
        }

        /// <summary>
        /// Reuses the item's building or spawns a hidden one. If exactly one zone has the item's
        /// build type, the building goes there and the camera zooms and moves to it. The item is
        /// then built at once when it is bought or free, or the panel opens for confirmation. With
        /// zero or several matching zones it enters build mode, colouring each empty zone green
        /// when its type matches and red otherwise.
        /// </summary>
        public void StartBuild(BusinessItem item)
        {
            if (item.businessBuilding == null)
            {
                businessBuilding =
                    UnityEngine.Object.Instantiate(item.businessBuildingPrefab).GetComponent<BusinessBuilding>();
                item.businessBuilding = businessBuilding;
                businessBuilding.item = item;

                businessBuilding.Disable();
            }
            else
            {
                businessBuilding = item.businessBuilding;
            }

            if (zones != null)
            {
                var buildZones = zones.FindAll(e => e.type == item.buildType);
                if (buildZones.Count == 1)
                {
                    item.businessBuilding.SetBuildZone(buildZones[0]);

                    var cameraController = CameraController.Instance;
                    cameraController.ZoomCamera(1);
                    cameraController.MoveCameraByTargetPosition(buildZones[0].transform.position + new Vector3(0, 0, 7), cameraController.defaultLerpValue);

                    if (item.IsBought() || item.price == 0)
                    {
                        ConfirmBuild();
                    }
                    else
                    {
                        if (_buildPanel == null)
                            GetBuildPanel();

                        item.businessBuilding.SetVisible();
                        _buildPanel.OpenWindow();
                        _buildPanel.ConfirmSetInteractable(true);
                        _buildPanel.CancelSetInteractable(true);
                    }

                    return;
                }
            }

            if (_buildPanel == null)
                GetBuildPanel();

            _buildPanel.OpenWindow();

            _buildPanel.CancelSetInteractable(true);
            _buildPanel.RemoveSetInteractable(true);

            // The Remove button is hidden for an item that is not yet built.
            if (item.state != BusinessItem.State.Built)
                _buildPanel.RemoveSetActive(false);

            buildMode = true;

            if (zones != null)
            {
                foreach (var buildZone in zones)
                {
                    if (buildZone.empty)
                    {
                        if (buildZone.type == item.buildType)
                        {
                            buildZone.SetGreen();
                            // The camera moves for every matching zone, so it ends on the last
                            // green zone in list order.
                            CameraController.Instance.MoveCameraToPosition(buildZone.transform.position);
                        }
                        else
                            buildZone.SetRed();
                    }
                }
            }
        }

        /// <summary>
        /// Frees the building's current zone and remembers it for Cancel, so the item must already
        /// have a building with a zone. With a single zone of the item's type the building is
        /// removed outright. Otherwise the panel opens with Confirm hidden and Remove shown, and
        /// StartBuild enters build mode.
        /// </summary>
        public void StartMove(BusinessItem item)
        {
            _lastBuildZone = item.businessBuilding.buildZone;
            item.businessBuilding.buildZone.empty = true;

            if (zones != null)
            {
                var buildZones = zones.FindAll(e => e.type == item.buildType);
                if (buildZones.Count == 1)
                {
                    if (item.businessBuilding == null)
                    {
                        businessBuilding =
                            UnityEngine.Object.Instantiate(item.businessBuildingPrefab).GetComponent<BusinessBuilding>();
                        item.businessBuilding = businessBuilding;
                        businessBuilding.item = item;

                        businessBuilding.Disable();
                    }
                    else
                    {
                        businessBuilding = item.businessBuilding;
                    }

                    Remove();
                    return;
                }
            }

            if (_buildPanel == null)
                GetBuildPanel();

            _buildPanel.OpenWindow();
            _buildPanel.ConfirmSetActive(false);
            _buildPanel.RemoveSetActive(true);
            StartBuild(item);
        }

        /// <summary>
        /// Ends build mode, resets the panel and zone colours, then reopens the journal. A built
        /// building returns to the zone saved by StartMove and is shown again. An unbuilt one is
        /// hidden, frees any zone it took, and its object is destroyed.
        /// </summary>
        public void Cancel()
        {
            buildMode = false;
            if (_buildPanel == null)
                GetBuildPanel();

            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
            _buildPanel.ConfirmSetActive(true);
            _buildPanel.RemoveSetActive(false);
            _buildPanel.CloseWindow();

            if (zones != null)
            {
                foreach (var buildZone in zones)
                {
                    buildZone.SetDefault();
                }
            }

            if (businessBuilding.item.state == BusinessItem.State.Built)
            {
                businessBuilding.SetBuildZone(_lastBuildZone);

                businessBuilding.SetVisible();
            }
            else
            {
                businessBuilding.Disable();

                if (businessBuilding.buildZone != null)
                    businessBuilding.buildZone.empty = true;

                UnityEngine.Object.Destroy(businessBuilding.buildingObject.gameObject);
            }

            var journal = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            journal.OpenWindow();
            
        }

        /// <summary>
        /// Shows the FUE window with the settings' upgrade key whenever upgradeFUEWatched is false.
        /// </summary>
        public void TryShowUpgradeFUE()
        {
            if (!upgradeFUEWatched)
            {
                var window = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
                window.OpenWindow();
                window.LoadFUE(settings.upgradeFUEKey);
            }
        }

        /// <summary>
        /// Shows the building and builds its item before resetting the panel and zones, then offers
        /// the upgrade FUE.
        /// </summary>
        public void ConfirmBuild()
        {
            businessBuilding.SetVisible();

            businessBuilding.item.Build();

            buildMode = false;
            if (_buildPanel == null)
                GetBuildPanel();

            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
            _buildPanel.ConfirmSetActive(true);
            _buildPanel.RemoveSetActive(false);
            _buildPanel.CloseWindow();

            if (zones != null)
            {
                foreach (var buildZone in zones)
                {
                    buildZone.SetDefault();
                }
            }

            TryShowUpgradeFUE();
        }

        /// <summary>
        /// Resets the panel and zones the same way as Cancel, then frees the building's zone, hides
        /// it and removes its item; the building must have a zone.
        /// </summary>
        public void Remove()
        {
            buildMode = false;
            if (_buildPanel == null)
                GetBuildPanel();

            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
            _buildPanel.ConfirmSetActive(true);
            _buildPanel.RemoveSetActive(false);
            _buildPanel.CloseWindow();

            if (zones != null)
            {
                foreach (var buildZone in zones)
                {
                    buildZone.SetDefault();
                }
            }

            businessBuilding.buildZone.empty = true;

            businessBuilding.Disable();
            businessBuilding.item.Remove();
        }

        private void GetBuildPanel()
        {
            _buildPanel = UIMainController.Instance.GetWindow<UIBuildPanel>("BuildWindow");
        }

        /// <summary>
        /// Passes the match-3 type and quest id of the finished level to the current upgrade of
        /// currentBusinessItem.
        /// </summary>
        public void TryIncreaseCurrentBusinessItemProgress()
        {
            var match3Type = LevelLoadController.Match3Type;
            var questId = LevelLoadController.QuestId;
            if (currentBusinessItem != null)
            {
                currentBusinessItem.GetCurrentUpgradeItem().upgrade.TryIncreaseProgressByLevelComplete(match3Type, questId, null);
            }
        }
    }
}
