/*
 * Holds the runtime Building objects keyed by name, built from the BuildingsSettings asset, and
 * later binds them to BuildingGameObject instances found in the loaded scene. The config is read
 * in the constructor, so buildings exist before any scene assets do. Asset loading goes through
 * the bundles controller with two callbacks: the start callback shows a loading screen, and the
 * finish callback links scene objects, hides the screen and lifts the ActionManager pause set when
 * loading began. Each progress change on a building is followed by a full save through
 * StorageController.
 */
using System.Collections.Generic;
using UnityEngine;
using BuildingSettingsSpace;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;

public class LocationController {
    // Building Data
    public const string CONFIG_PATH = "buildings";

    // Autoassigned Fields
    private LocationBundlesController _bundlesController;


    // Fields
    private Dictionary<string, Building> _buildings = new Dictionary<string, Building>();
    private BuildingArea[] _buildingAreas;
    public BuildingsSettings settings;


    public LocationController() {
        Initialize();
        _bundlesController = new LocationBundlesController();
    }

    public Dictionary<string, Building> GetBuildings() {
        return _buildings;
    }


    // returns building by name, null if no building found
    public Building GetBuildingByName(string nameId) {
        if (_buildings.ContainsKey(nameId)) {
            return _buildings[nameId];
        }
        return null;

    }



    /// <summary>
    /// Advances the named building one step toward skinName; an unknown name is skipped, but the
    /// save runs in both cases.
    /// </summary>
    public void ProgressBuilding(string buildingName, string skinName) {
        var building = GetBuildingByName(buildingName);
        if (building != null) {
            building.StepProgress(skinName);
        }

        MonoSingleton<StorageController>.Instance.SaveAll(false);
    }



    public void ProgressLastSkinBuilding(string buildingName) {
        Building building = GetBuildingByName(buildingName);
        if (building != null) {
            building.ChangeToLastSkin();
        }

        MonoSingleton<StorageController>.Instance.SaveAll(false);
    }


    public void Initialize() {
        ReadConfig(CONFIG_PATH);
    }

    // links building from scene to json buildings
    public void LinkBuildings() {
        // Scene objects whose buildingName has no config entry stay unlinked; matching ones are
        // handed to SetGameObject in FindObjectsOfType order.
        BuildingGameObject[] buildingGameObjects = Object.FindObjectsOfType<BuildingGameObject>();
        foreach (BuildingGameObject go in buildingGameObjects) {
            if (_buildings.ContainsKey(go.buildingName)) {
                Building building = _buildings[go.buildingName];
                building.SetGameObject(go);
            }

        }
        // Сделал чтобы здания с gameobji найдены были
        _buildingAreas = Object.FindObjectsOfType<BuildingArea>();
    }

    // Load assets to scene and link world buildings with json buildings

    public void LoadLocationAssets() {

        // Actions stay paused until OnAssetsLoad runs.
        ActionManager.Instance.Pause(true);

        _bundlesController.LoadAssetsToScene(OnAssetsStartLoad, OnAssetsLoad);
    }

    // Load assets to scene and link world buildings with json buildings
    public void LoadLocationAssets(int chapter) {

        ActionManager.Instance.Pause(true);

        _bundlesController.LoadAssetsToScene(OnAssetsStartLoad, OnAssetsLoad, chapter);
    }

    public string GetLoadingProgressString() {

        return _bundlesController.GetProgressString();
    }

    public float GetLoadingProgressValue() {
        return _bundlesController.GetProgressValue();
    }

    public int GetBundlesTotalSize() {
        return _bundlesController.GetBundlesTotalSize();
    }

    // after load updates saved buildings
    // Обновленеие сохраненных зданий
    private void UpdateBuildingByProgress() {
    }


    private void OnAssetsStartLoad() {
        ShowLoadingScreen();
    }

    /// <summary>
    /// Linking has to wait until now because FindObjectsOfType only finds objects already in the
    /// scene; the pause from LoadLocationAssets is lifted last.
    /// </summary>
    private void OnAssetsLoad(bool value) {
        LinkBuildings();

        HideLoadingScreen();
        ActionManager.Instance.Pause(false);
    }

    private void ShowLoadingScreen() {
        if (ResourceManager.GetGeneralSettings().DebugMode) {
            Debug.Log("SHOW LOADING SCREEN");
        }

        // An already visible scene loading screen is reused and only its mode changes; otherwise
        // the separate bundles loading screen is opened.
        UISceneLoadingScreen win = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
        if (!win.IsWindowVisible()) {
            UIMainController.Instance.GetWindow("BundlesLoadingScreen").OpenWindow();
        }

        win.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Locations);
    }

    private void HideLoadingScreen() {
        UISceneLoadingScreen win = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");

        // Mirrors ShowLoadingScreen: the scene screen's visibility decides which screen is closed,
        // and its mode returns to Default.
        if (!win.IsWindowVisible()) {
            UIMainController.Instance.GetWindow("BundlesLoadingScreen").CloseWindow();
        }
        else {
            UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen").CloseWindow();
        }

        win.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);
    }

    // Builds buildings from building config
    public bool ReadConfig(string path) {
        // If the settings asset cannot be loaded, false is returned and the existing buildings are
        // left unchanged.
        settings = MonoSingleton<AssetBundlesLoader>.Instance.GetBuildingSettings(null, "BuildingsSettings");
        if (!settings) {
            Debug.Log("Problem loading BuildingsSettings");
            return false;
        }
        foreach (BuildingSettingsSpace.BuildingData data in settings.building) {
            string buildingName = data.name;
            Building building;
            // Existing Building instances are re-read rather than replaced, so references held
            // elsewhere stay valid; a name listed twice ends with the later entry's data.
            if (!_buildings.ContainsKey(buildingName)) {
                building = new Building {
                    buildingName = buildingName
                };

                _buildings.Add(buildingName, building);
            }
            else {
                building = _buildings[buildingName];
            }
            building.ReadFromBuildingData(data);

        }
        return true;
    }
}
