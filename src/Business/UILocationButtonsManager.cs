/*
 * Each frame, once the game controller, its locations and the scene loader exist and the current
 * scene is CityMajor, attaches each configured button to its named building's object once that
 * building is built. Buttons marked active, or whose building name is not in the building
 * dictionary, instead get any change of their offset applied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Business
{
    [System.Serializable]
    public class UIMapAttachedBuildingsButtons
    {
        public UIMapAttachedElement btn;
        public string buildingName;
        public Vector3 offset;
        /// <summary>
        /// Last offset handed to the button; comparing it with offset lets UpdateBtns call
        /// SetOffset only after offset has been changed.
        /// </summary>
        [HideInInspector] public Vector3 oldOffset;
        [HideInInspector] public bool isActive;
    }

    public class UILocationBtnsManager : UIBaseWindow
    {
        public List<UIMapAttachedBuildingsButtons> buildingsButtons;

        public void Update()
        {
            UpdateBtns();
        }

        public void UpdateBtns()
        {
            if (!GameController.HasInstance)
            {
                return;
            }

            if (GameController.Instance.Locations == null)
            {
                return;
            }

            if (!SceneLoader.HasInstance)
            {
                return;
            }

            if (SceneLoader.Instance.CurrentSceneName != "CityMajor")
            {
                return;
            }

            Dictionary<string, Building> buildigsCache = GameController.Instance.Locations.GetBuildings();

            foreach (UIMapAttachedBuildingsButtons buildingBtn in buildingsButtons)
            {
                // While isActive is false and the building is known, this branch runs on every
                // call and re-targets the button on every frame that the building is built and has
                // an object.
                if (!buildingBtn.isActive && buildigsCache.ContainsKey(buildingBtn.buildingName))
                {
                    Building building = buildigsCache[buildingBtn.buildingName];

                    if (building != null)
                    {
                        if (building.IsBuilded())
                        {
                            if (building.Object)
                            {
                                buildingBtn.btn.SetTarget(building.Object.transform, buildingBtn.offset);
                                buildingBtn.oldOffset = buildingBtn.offset;
                            }
                        }
                    }
                }
                else
                {
                    if (buildingBtn.offset != buildingBtn.oldOffset)
                    {
                        buildingBtn.btn.SetOffset(buildingBtn.offset);
                        buildingBtn.oldOffset = buildingBtn.offset;
                    }
                }
            }
        }
    }
}
