/*
 * Sets the font and material of a TMP text. If usefallback is set and the "settings" bundle is not
 * loaded, it uses the fallback font. Otherwise it uses the main font, and when that font has no
 * atlas it loads the current language's atlas from TextStyleAtlassesSettings first. The material
 * always gets the font's atlas as its main texture before it becomes the shared material.
 */
using TMPro;
using UnityEngine;

public class TextStyleFontAsset : TextStyleBase
{
    public TMP_FontAsset fontAsset;
    public Material material;

    public bool usefallback;
    public TMP_FontAsset fallbackFontAsset;
    public Material fallbackMaterial;

     Material _editorMaterial;    

    TextStyleAtlassesSettings settings;
    
    public override void ApplyStyle(TMP_Text textElement)
    {
        if (usefallback && !IsFontBundlesLoaded())
        {
            ApplyFont (textElement, fallbackFontAsset, fallbackMaterial);
        }
        else
        {
            // Changes the shared material asset itself, so every user of this material sees the
            // texture.
            if (material.mainTexture == null)
            {
                material.mainTexture = fontAsset.atlas;
            }
            ApplyFont (textElement, fontAsset, material);
        }
       
    }

    void ApplyFont(TMP_Text textElement, TMP_FontAsset pFontAsset, Material pMat)
    {
        // A missing atlas is filled from the current language's entry in the settings asset
        // fetched from the "settings" bundle.
        if (!pFontAsset.atlas)
        {
            settings = MonoSingleton<AssetBundlesLoader>.Instance.GetTextStyleAtlassesSettings(null, "TextStyleAtlassesSettings");
            TextStyleAtlass atlass = settings.CurrentAtlass;
            atlass.LoadAtlass();
            pFontAsset.atlas = settings.CurrentAtlass.atlass;
        }

        // If no atlas can be found, the text element keeps its current font and material.
        if (pFontAsset.atlas)
        {
            textElement.font = pFontAsset;  
            if (pMat)
            {
                pMat.mainTexture = pFontAsset.atlas;
                textElement.fontSharedMaterial = pMat;
            }
        }
    }    

    bool IsFontBundlesLoaded()
    {
        return MonoSingleton<AssetBundlesLoader>.HasInstance &&
               MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings");
    }
}
