/*
 * Loads settings assets and text data from Unity Resources or, for some items, from a loaded
 * "settings" asset bundle. Named getters check a string-keyed cache first; otherwise they load
 * through GetResource and store the result under their own name. GetResource also caches under the
 * type name plus the path, so one asset can sit in the cache under two keys. Assets loaded from
 * the bundle skip the cache entirely, and ClearCache empties both kinds of entry.
 */
using UnityEngine;

using System.Collections.Generic;

using Gifts;

using Mails;

using Tooltips;



/// <summary>

/// Finds correct path for resource and loads it from it

/// </summary>

public static class ResourceManager

{

    /// <summary>
    /// Keys are either a getter's name, such as "GeneralSettings", or a type name joined to a path,
    /// such as "UnityEngine.TextAssetSpecialOffers".
    /// </summary>
    private static Dictionary<string, Object> _cache = new Dictionary<string, Object>();



    public static GeneralSettings GetGeneralSettings()
    {
        // Every named getter follows this pattern: look up by name, or else load through
        // GetResource and Add the result under that name.
        if (_cache.ContainsKey("GeneralSettings"))
        {
            return _cache["GeneralSettings"] as GeneralSettings;
        }
        else
        {
            // GetResource returns null for a missing asset, and that null is still stored under
            // the name, so later calls return null until ClearCache.
            GeneralSettings settings = GetResource<GeneralSettings>("GeneralSettings");

            _cache.Add("GeneralSettings", settings);

            return settings;
        }
    }



    public static AnimationSettings GetAnimationSettings()
    {
        if (_cache.ContainsKey("AnimationSettings"))
        {
            return _cache["AnimationSettings"] as AnimationSettings;
        }
        else
        {
            AnimationSettings settings = GetResource<AnimationSettings>("AnimationSettings");

            _cache.Add("AnimationSettings", settings);

            return settings;
        }
    }



    public static CurrencySettings GetCurrencySettings()
    {
        if (_cache.ContainsKey("CurrencySettings"))
        {
            return _cache["CurrencySettings"] as CurrencySettings;
        }
        else
        {
            CurrencySettings settings = GetResource<CurrencySettings>("CurrencySettings");

            _cache.Add("CurrencySettings", settings);

            return settings;
        }
    }



    public static LivesSettings GetLivesSettings()
    {
        if (_cache.ContainsKey("LivesSettings"))
        {
            return _cache["LivesSettings"] as LivesSettings;
        }
        else
        {
            LivesSettings settings = GetResource<LivesSettings>("LivesSettings");

            _cache.Add("LivesSettings", settings);

            return settings;
        }
    }



    public static BoostersSettings GetBoosterSettings()
    {
        // The cache key and resource path "BoosterSettings" differ from the type name
        // BoostersSettings.
        if (_cache.ContainsKey("BoosterSettings"))
        {
            return _cache["BoosterSettings"] as BoostersSettings;
        }
        else
        {
            BoostersSettings settings = GetResource<BoostersSettings>("BoosterSettings");

            _cache.Add("BoosterSettings", settings);

            return settings;
        }
    }

	
	public static GameSettings GetGameSettings()
    {
		// When the settings bundle is loaded, the bundle copy is returned instead of the Resources
		// one; this getter keeps no name-keyed entry, though GetResource still caches the
		// Resources path.
		if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings")){
			return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<GameSettings>("settings","Assets/Resources/GameSettings.asset",true);
		}
		
		return GetResource<GameSettings>("GameSettings");
		
	}



    public static Match3Settings GetMatch3Settings()
    {
        if (_cache.ContainsKey("Match3Settings"))
        {
            return _cache["Match3Settings"] as Match3Settings;
        }
        else
        {
            Match3Settings settings = GetResource<Match3Settings>("Match3Settings");

            _cache.Add("Match3Settings", settings);

            return settings;
        }
    }



    public static StringToNumberLibrary GetStringToNumberLibrary()
    {
        if (_cache.ContainsKey("StringToNumberLibrary"))
        {
            return _cache["StringToNumberLibrary"] as StringToNumberLibrary;
        }
        else
        {
            StringToNumberLibrary settings = GetResource<StringToNumberLibrary>("StringToNumberLibrary");

            _cache.Add("StringToNumberLibrary", settings);

            return settings;
        }
    }



    public static AdvertisementSettings GetAdvertisementSettings()
    {
        if (_cache.ContainsKey("AdvertisementSettings"))
        {
            return _cache["AdvertisementSettings"] as AdvertisementSettings;
        }
        else
        {
            AdvertisementSettings settings = GetResource<AdvertisementSettings>("AdvertisementSettings");

            _cache.Add("AdvertisementSettings", settings);

            return settings;
        }
    }



    public static AllGiftsPacks GetAllGiftsPack()
    {
        if (_cache.ContainsKey("AllGiftsPacks"))
        {
            return _cache["AllGiftsPacks"] as AllGiftsPacks;
        }
        else
        {
            var settings = GetResource<AllGiftsPacks>("AllGiftsPacks");
            _cache.Add("AllGiftsPacks", settings);
            return settings;
        }
    }



    public static Mails.Mails GetAllMails()
    {
        if(_cache.ContainsKey("Mails"))
        {
            return _cache["Mails"] as Mails.Mails;
        }
        else
        {
            var mails = GetResource<Mails.Mails>("Mails");
            _cache.Add("Mails", mails);
            return mails;
        }
    }



    public static TooltipDatabase GetTooltips () 
    {
        if(_cache.ContainsKey("Tooltips"))
        {
            return _cache["Tooltips"] as TooltipDatabase;
        }
        else
        {
            var tooltips = GetResource<TooltipDatabase>("Tooltips");
            _cache.Add("Tooltips", tooltips);
            return tooltips;
        }
    }


    public static Training.TrainingSettings GetTrainingSettings()
    {
        if(_cache.ContainsKey("TrainingSettings"))
        {
            return _cache["TrainingSettings"] as Training.TrainingSettings;
        }
        else
        {
            var settings = GetResource<Training.TrainingSettings>("TrainingSettings");
            _cache.Add("TrainingSettings", settings);
            return settings;
        }
    }


    public static ScreenshotBotSettings GetScreenshotBotSettings()
    {
        if (_cache.ContainsKey("ScreenshotBotSettings"))
        {
            return _cache["ScreenshotBotSettings"] as ScreenshotBotSettings;
        }
        else
        {
            var settings = GetResource<ScreenshotBotSettings>("ScreenshotBotSettings");
            _cache.Add("ScreenshotBotSettings", settings);
            return settings;
        }
    }


    public static Match3Engine.NewFUE.FUESettings GetFUESettings()
    {

        if (_cache.ContainsKey("FUESettings"))
        {

            return _cache["FUESettings"] as Match3Engine.NewFUE.FUESettings;

        }

        else
        {

            Match3Engine.NewFUE.FUESettings settings = GetResource<Match3Engine.NewFUE.FUESettings>("FUESettings");

            _cache.Add("FUESettings", settings);

            return settings;

        }

    }

    
    public static Match3Engine.FueMatch3Storage GetGameFueStorage()
    {
        // Cached and loaded under "GameFUESettings", not under the type name.
        if (_cache.ContainsKey("GameFUESettings"))
        {
            return _cache["GameFUESettings"] as Match3Engine.FueMatch3Storage;
        }
        else
        {
            var settings = GetResource<Match3Engine.FueMatch3Storage>("GameFUESettings");
            _cache.Add("GameFUESettings", settings);
            return settings;
        }
    }
    
    

    public static LanguageIconSettings GetLanguageIconSettings()
    {
        if (_cache.ContainsKey("LanguageIconSettings"))
        {
            return _cache["LanguageIconSettings"] as LanguageIconSettings;
        }
        else
        {
            var settings = GetResource<LanguageIconSettings>("LanguageIconSettings");
            _cache.Add("LanguageIconSettings", settings);
            return settings;
        }
    }




    public static TaskDataBase GetTaskSettings()
    {
        // Loaded from the Match3 subfolder of Resources and cached only by GetResource, under the
        // type name plus "Match3/TaskDataBase".
        return GetResource<TaskDataBase>("Match3/TaskDataBase");
    }




    public static SignChipSprites GetSignChipSprites()
    {
        return GetResource<SignChipSprites>("Match3/SignChipSprites");
    }
	

	public static TextAsset GetProductData()
    {
		// Same bundle-first rule as GetGameSettings: with the settings bundle loaded this reads
		// "Assets/Resources/StoreProductsData.txt" from it; otherwise it reads the
		// "StoreProductsData" resource.
		if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings")){
			return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<TextAsset>("settings","Assets/Resources/StoreProductsData.txt",true);
		}
		
		return GetResource<TextAsset>("StoreProductsData");
	}
	
	
	public static TextAsset GetSpecialOffersData()
	{
		if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings")){
			return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<TextAsset>("settings","Assets/Resources/SpecialOffers.txt",true);
		}
		
		// Without the bundle, this falls back to the "SpecialOffers" resource.
		return GetResource<TextAsset>("SpecialOffers");
	
	}
	
	
	public static Assets.Scripts.Quests.QuestsDatabase GetQuestDatabase()
	{
		// No name-keyed entry; GetResource caches the asset by type and path.
		return GetResource<Assets.Scripts.Quests.QuestsDatabase>("QuestsDatabase");
	}

	/// <summary>
	/// The cutscene XML of a quest (the settings bundle's Actions/&lt;id&gt;.xml).
	/// </summary>
	public static TextAsset GetQuestXMLById(string id)
	{
		// Goes straight to the bundle loader, with no Resources fallback.
		return MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset("Actions", id);
	}



    public static TextAsset GetLanguageFile(string path)
    {
		
		if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings")){
			// The path becomes a bundle asset path, so "en" maps to
			// "Assets/Localization/Resources/en.xml"; without the bundle, the same path is loaded
			// from Resources.
			string assetPath = string.Format("Assets/Localization/Resources/{0}.xml", path);
			return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<TextAsset>("settings",assetPath,true);
		}
		
        return GetResource<TextAsset>(path);
    }




    
    public static GameObject GetNavigationPoints()
    {
        string path = "Navigations/Waypoints";

		if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings")){
			// With the bundle loaded this reads "Assets/Resources/Navigations/Waypoints.prefab";
			// otherwise it reads "Navigations/Waypoints" from Resources.
			string assetPath = string.Format("Assets/Resources/{0}.prefab", path);
			return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<GameObject>("settings",assetPath,true);
			
		}
		
		return GetResource<GameObject>(path);
       
	}



    /// <summary>
    /// Joins prefabName to the path when one is given, then loads by type and path once and caches
    /// only non-null results.
    /// </summary>
    public static T GetResource<T>(string path, string prefabName = "") where T : Object
    {
        string cleanPath = path;

        if (prefabName != string.Empty && prefabName.Length > 0)
        {
            // For example, path "Match3" and prefabName "TaskDataBase" give "Match3/TaskDataBase".
            cleanPath = path + "/" + prefabName;
        }

        // The type name is part of the key, so assets of different types at one path get separate
        // entries; a TextAsset at "SpecialOffers" gets "UnityEngine.TextAssetSpecialOffers".
        string id = typeof(T).ToString() + cleanPath;

        if (!_cache.ContainsKey(id))
        {
            T t = Resources.Load<T>(cleanPath);
            // This comparison uses Unity's Object equality; a failed load caches nothing, so the
            // next call tries Resources again.
            if(t != null)
            {
                _cache.Add(id, t);
            }
            else return null;
        }

        return _cache[id] as T;
    }


    public static void ClearCache()
    {
        // Every cached reference is dropped before Resources.UnloadUnusedAssets, so assets held
        // only by the cache can be released; the next getter call loads them again.
        _cache.Clear();

        Resources.UnloadUnusedAssets();
    }
}
