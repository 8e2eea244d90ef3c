using System;
using System.Collections.Generic;
using UnityEngine;

// The garden's life as CityMajor's scene file holds it: the birds (BirdsController with the settings bundle's
// PassersData/Birds), the billboards (BillboardManager, its banners and their art; its BillboardSettings is the Resources
// asset) and the characters bundle's character prefabs, with no art.
public static class GardenLife
{
    // The characters bundle's prefabs (Characters/<name>.prefab): the passer, the gardener of the quests' cutscenes and
    // the bird.
    private static readonly string[] Characters = { "Passer", "Gardener", "Bird" };

    // The settings bundle's assets that its other assets reference by path (Assets/SettingsBundles/...).
    private static readonly string[] BundleAssets =
    {
        "PassersData/Bird",
        "CharacterActionsScriptableObjects/BirdDefaultIdle/Fly", "CharacterActionsScriptableObjects/BirdDefaultIdle/FlyTo",
        "CharacterActionsScriptableObjects/GardenerDefaultIdle/Walk", "CharacterActionsScriptableObjects/GardenerDefaultIdle/GoTo",
        "CharacterActionsScriptableObjects/GardenerDefaultIdle/Rest",
    };

    public static void Register()
    {
        foreach (string character in Characters)
        {
            string name = character;
            Resources.RegisterPrefab("Assets/Prefabs/ResBundles/Characters/" + name, () => CharacterPrefab(name));
        }
        foreach (string asset in BundleAssets)
        {
            string path = "Assets/SettingsBundles/" + asset;
            Resources.Register(path, () => AssetBundlesLoader.Instance.GetBundleAsset<ScriptableObject>("settings", path + ".asset"));
        }
    }

    public static void BuildCityMajor()
    {
        new GameObject("BirdsController").AddComponent<BirdsController>().dataBaseName = "Birds";

        BillboardManager billboards = new GameObject("Billboards").AddComponent<BillboardManager>();
        billboards._billboardItems = new List<BillboardItem>();
        foreach (BillboardType type in new[] { BillboardType.Left, BillboardType.Left, BillboardType.Right })
        {
            GameObject item = new GameObject("Billboard" + type + billboards._billboardItems.Count);
            item.transform.SetParent(billboards.transform, false);
            BillboardItem billboard = item.AddComponent<BillboardItem>();
            billboard.billboardType = type;
            billboard.banner = item.AddComponent<SpriteRenderer>();
            billboards._billboardItems.Add(billboard);
        }
        billboards._billboardSprites = new List<Sprite>();
        foreach (BillboardSprites sprite in Enum.GetValues(typeof(BillboardSprites)))
        {
            billboards._billboardSprites.Add(GardenScenes.BlankSprite(sprite.ToString()));
        }
    }

    // GameUI's bubble over a speaking character: a UI element, its text laid out by a layout element.
    public static void DialogueBubble(UIGameWindow window)
    {
        GameObject bubble = new GameObject("DialogueBubble", typeof(RectTransform));
        bubble.transform.SetParent(window.transform, false);
        window.dialogueBubble = bubble.AddComponent<UIDialogueBubble>();
        GameObject text = new GameObject("Text", typeof(RectTransform));
        text.transform.SetParent(bubble.transform, false);
        window.dialogueBubble.dialogueTextElement = text.AddComponent<TMPro.TextMeshProUGUI>();
        text.AddComponent<UnityEngine.UI.LayoutElement>();
    }

    // A character: its animator, movement and idle behaviour (its default idle named after it, in any chapter), with no
    // art. A bird is a BirdPerson, which finds its AI itself, flying over the Birds zone.
    private static GameObject CharacterPrefab(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Animator>();
        go.AddComponent<CharacterSystem.CharacterAnimatorController>();
        bool bird = name == "Bird";
        MovementController movement = bird ? go.AddComponent<BirdMovementController>() : go.AddComponent<MovementController>();
        movement.extraSpeedMovement = new MovementController.ExtraSpeedMovement();
        movement.Zone = bird ? PathfinderManager.WaypointsZone.Birds : PathfinderManager.WaypointsZone.Main;
        CharacterSystem.BaseCharacter character = bird ? go.AddComponent<CharacterSystem.BirdPerson>() : go.AddComponent<CharacterSystem.BaseCharacter>();
        character.characterName = name;
        MainCharacterAI ai = go.AddComponent<MainCharacterAI>();
        ai.characterName = name;
        ai.IgnoreChapter = true;
        if (!bird)
        {
            character.CharacterAI = ai;
        }
        return go;
    }
}
