using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// The garden's buildings as CityMajor's scene file holds them (the buildings of BuildingsSettings, blank art): per
// building a BuildingGameObject with one child per skin and the point its icons hang from, and the collider a tap or
// a press lands on (BuildingInteract). Also the parts of the garden's window prefabs the buildings use (the icons over
// a building, the customize window's hint) and the garden tutorials' prefabs (FUEPrefabs/<name>).
public static class GardenBuildings
{
    // Each building's skins, as children of its object named after the settings' steps.
    private static readonly Dictionary<string, string[]> Buildings = new Dictionary<string, string[]>
    {
        { "Fountain", new[] { "fountain_broken", "fountain_pipes", "fountain_restored" } },
        { "Bench", new[] { "bench_broken", "bench_frame", "bench_wood", "bench_stone", "bench_gold" } },
    };

    public static void Register()
    {
        // A building with no interaction cutscene: BuildingInteract.modifier stays unset.
        UnityEngine.StandIn.Blanks.NeverBlank.Add(typeof(BuildingInteractModifier));
        // The tutorials the settings name (TrainingSettings, ShopSettings, BusinessSettings): one stage and its text.
        foreach (string fue in new[] { "open_training", "open_shop", "upgrade_business" })
        {
            string name = fue;
            Resources.RegisterPrefab("FUEPrefabs/" + name, () => GardenScenes.FUEPrefab(name));
        }
        // GameFUESettings' tutorial: the journal, its areas tab, an area, its quest (it keeps itself done in FUEData).
        Resources.RegisterPrefab("FUEPrefabs/journal_areas", () => JournalAreasFUE("journal_areas"));
    }

    public static void BuildScene()
    {
        float x = -4f;
        foreach (KeyValuePair<string, string[]> b in Buildings)
        {
            GameObject go = new GameObject(b.Key);
            // In front of the camera, which keeps to the plane z = 0 and looks along z.
            go.transform.position = new Vector3(x, 2f, 10f);
            x += 8f;
            BuildingGameObject building = go.AddComponent<BuildingGameObject>();
            building.buildingName = b.Key;
            List<GameObject> skins = new List<GameObject>();
            foreach (string skin in b.Value)
            {
                GameObject s = new GameObject(skin);
                s.transform.SetParent(go.transform, false);
                s.AddComponent<SpriteRenderer>();
                skins.Add(s);
            }
            building.buildingSkins = skins.ToArray();
            building.buildingCraftStages = new GameObject[0];
            building.goTransitions = new GameObject[0];
            building.iconAttachPoint = new GameObject("IconPoint").transform;
            building.iconAttachPoint.SetParent(go.transform, false);
            building.iconAttachPoint.localPosition = new Vector3(0f, 2f, 0f);
            go.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
            BuildingInteract interact = go.AddComponent<BuildingInteract>();
            interact.targetBuilding = building;
            interact.buildingAnimation = go.AddComponent<DefaultBuildingTweenAnimation>();
            interact.arrowIconAttachPoint = building.iconAttachPoint;
            interact.handlePressEvent = true;
        }
    }

    // The window prefabs' parts the buildings use, before the stand-in fills the rest with blanks.
    public static void BuildWindow(GameObject go, string nameId)
    {
        if (nameId == "GameUI")
        {
            // The icons over buildings: a timer while one is built, a button when it waits for its tap, the press arrow.
            UIBuildingIconsContainer icons = Rect(go, "BuildingIcons").AddComponent<UIBuildingIconsContainer>();
            go.GetComponent<UIGameWindow>().iconsContainer = icons;
            icons.iconsRoot = Rect(icons.gameObject, "IconsRoot").transform;
            icons.buildingStatePrefab = Rect(null, "BuildingStateIcon").AddComponent<UIBuildingIconBuildingState>();
            icons.waitingForButtonStatePrefab = Rect(null, "WaitingForButtonIcon").AddComponent<UIBuildingIconWaitingForButtonState>();
            icons.buildingArrowIcon = Rect(icons.gameObject, "PressArrow").AddComponent<UIBuildingArrowIcon>();
            UnityEngine.StandIn.Blanks.Fill(icons.buildingStatePrefab.gameObject);
            UnityEngine.StandIn.Blanks.Fill(icons.waitingForButtonStatePrefab.gameObject);
        }
        if (nameId == "CustomizeBuilding")
        {
            // The skin's hint plays its "showhint" tween on each choice.
            UICustomizeBuildingHint hint = Rect(go, "Hint").AddComponent<UICustomizeBuildingHint>();
            go.GetComponent<UICustomizeBuildingWindow>().hintElement = hint;
            DOTweenAnimation tween = hint.gameObject.AddComponent<DOTweenAnimation>();
            tween.id = "showhint";
            tween.autoPlay = false;
            tween.duration = 0.3f;
        }
    }

    // A tutorial in four stages (the journal button, the areas tab, an area, its quest), each with its highlight and
    // the text box's place, the text keyed by its name and stage; it keeps itself done under its name.
    private static GameObject JournalAreasFUE(string name)
    {
        GameObject go = new GameObject(name);
        UIFUEObjectAnimalAreas fue = go.AddComponent<UIFUEObjectAnimalAreas>();
        fue.nameId = name;
        fue.stages = new UIFUEObject.FUEObjectStage[4];
        for (int i = 0; i < fue.stages.Length; i++)
        {
            UIFUEObject.FUEObjectStage stage = new UIFUEObject.FUEObjectStage();
            stage.stageElements = new GameObject("Stage" + i);
            stage.stageElements.transform.SetParent(go.transform, false);
            stage.stageElements.SetActive(false);
            stage.textPanelPosition = (RectTransform)Rect(go, "TextAnchor" + i).transform;
            stage.localizationTextKey = name + "." + i;
            fue.stages[i] = stage;
        }
        return go;
    }

    private static GameObject Rect(GameObject parent, string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }
}
