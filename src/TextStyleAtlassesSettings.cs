/*
 * Holds one font asset and atlas texture per language. On request it swaps the right texture into
 * that language's font asset and material. TryLoadAtlasses works only after the "settings" asset
 * bundle is loaded. CurrentAtlass finds the entry for the active language. GetEditorMaterial hands
 * out one cloned material per source material and caches it by instance id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "TextStyles/TextStyleAtlassesSettings")]
public class TextStyleAtlassesSettings : ScriptableObject
{
    public List<TextStyleAtlass> atlasses = new List<TextStyleAtlass>();

    /// <summary>
    /// Keyed by the source material's GetInstanceID.
    /// </summary>
    Dictionary<int , Material> _editorMaterials = new Dictionary<int, Material>();
    
    public TextStyleAtlass CurrentAtlass {
        get
        {
            // If no entry matches the language, Find returns a default struct whose asset and
            // texture are null.
            return atlasses.Find(x=>x.code == Language.CurrentLanguage());     
        }    
    }

    public static void TryLoadAtlasses(LanguageCode code)
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance &&
            MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            var setting = MonoSingleton<AssetBundlesLoader>.Instance.GetTextStyleAtlassesSettings(null, "TextStyleAtlassesSettings");
            if (setting)
            {
                setting.LoadAtlasses(code);
            }
        }
    }
    
    /// <summary>
    /// Load new atlas and change current
    /// </summary>
    /// <param name="code"> language </param>
    public void LoadAtlasses(LanguageCode code)
    {
        for (int i = 0; i < atlasses.Count; i++)
        {
            TextStyleAtlass atlass = atlasses[i];
            if (atlass.code == code)
            {
                // Only the first entry with a matching code is loaded.
                atlasses[i].LoadAtlass();
                return;
            }
        }
    }

    /// <summary>
    /// Get instance of Material
    /// </summary>
    /// <param name="material"> Material asset </param>
    public Material GetEditorMaterial(Material material)
    {
        int materialId = material.GetInstanceID();
        if (!_editorMaterials .ContainsKey(materialId))
        {   
            // Clones on first request only; later calls return the same copy.
            _editorMaterials.Add(materialId, Instantiate(material));
            
        }

        return _editorMaterials[materialId];
    }
}

[Serializable]
public struct TextStyleAtlass
{
    public LanguageCode code;
    public TMP_FontAsset asset;
    public Texture2D atlass;

    /// <summary>
    /// Sets the texture on the shared font asset and on its material. Although the struct is copied
    /// by value, both referenced assets change.
    /// </summary>
    public void LoadAtlass()
    {
        asset.atlas = atlass;
        asset.material.mainTexture = atlass;
    }
} 
