/*
 * Downloads asset bundles through WWW with the platform cache and loads typed assets from them,
 * keeping a static map of loaded bundles and a per-bundle map of loaded assets. Server params
 * added through AddBundleParams give each bundle's URL and version, so they must be registered
 * before a bundle is loaded or checked in the cache. LoadAssetBundle starts a coroutine that
 * tracks progress, treats a stalled download as a timeout, queues failed required bundles for
 * retry through the lost-connection popup, and raises OnAssetBundleLoad on success. Asset getters
 * build full paths under fixed roots and return null, or throw for by-name loads, while the bundle
 * is not loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using Business;
using Match3Level;
using Gifts;
using Tooltips;

public class AssetBundlesLoader : MonoSingleton<AssetBundlesLoader>
{
	private const string TIMEOUT_ERROR = "Timeout error";
	/// <summary>
	/// Length in seconds of each stall-check window in LoadAssetBundleWWW.
	/// </summary>
	private const float CHECK_TIMEOUT_TIME = 30f;
	/// <summary>
	/// A window with no progress counts as a timeout only if more than this many frames ran in it,
	/// so a few very long frames do not trip it.
	/// </summary>
	private const int MIN_FRAME_COUNT = 5;

    public enum AssetBundlesVariant
    {
        GraphicsHD,
        GraphicsSD
    }

    /// <summary>
    /// A loaded bundle paired with the full version it was requested with.
    /// </summary>
    public struct AssetBundleCached
    {
        public AssetBundle Bundle;
        public int Version;
    }

    /// <summary>
    /// Raised with the bundle name once a download succeeds and the bundle is cached; not raised on
    /// failure.
    /// </summary>
    public event Action<string> OnAssetBundleLoad;
    
    private Dictionary<string, BundleParams> _serverBundles = new Dictionary<string, BundleParams>(); // BundleParam with version and URL
    private List<string> _bundlesLoading = new List<string>(); // bundles to load

    private Dictionary<string, Dictionary<string, UnityEngine.Object>> _assetsCache = new Dictionary<string, Dictionary<string, UnityEngine.Object>>(); // asset cache, store assets which already loaded from bundles
    private Dictionary<string, WWW> _bundlesLoadingWWW = new Dictionary<string, WWW>(); // store www intances which load bundles

    /// <summary>
    /// Required bundles whose download failed, held without duplicates until TryReloadFailesBundles
    /// retries them.
    /// </summary>
    private List<string> _bundlesLoadFailed = new List<string>();

    /// <summary>
    /// Chosen once in Init; decides bundle name postfixes and the SD paths for location assets.
    /// </summary>
    private AssetBundlesVariant _variant;

    /// <summary>
    /// The bundle cache is static and outlives instances, so leftovers are unloaded before the
    /// variant is chosen and the object is kept across scene loads.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        UnloadAssetBundles();
        _variant = CalculateAssetBundleVariant();
		DontDestroyOnLoad (gameObject);
    }

    #region --- LOAD ASSET ---
    /// <summary>
    /// For example path "UI", asset "Icon", extension "png" gives
    /// Assets/Prefabs/ResBundles/UI/Icon.png.
    /// </summary>
    public T GetResourceAsset<T>(string bundleName, string path, string assetName, string extension,  bool useAssetsCache = true) where T : UnityEngine.Object
    {
        string fullPath = string.Format("{0}/{1}/{2}.{3}", "Assets/Prefabs/ResBundles",
            path, assetName, extension);
        return GetBundleAsset<T>(bundleName, fullPath, useAssetsCache);
    }

    /// <summary>
    ///   <para>Load .xml from SettingsBundles </para>
    /// </summary>
    public TextAsset GetSettingsXMLAsset(string path, string assetName)
    {
        return GetSettingsAsset<TextAsset>("settings", path, assetName, "xml");
    }

    /// <summary>
    ///   <para>Load .asset from SettingsBundles </para>
    /// </summary>
    public IStagesContainer GetActionAsset(string path, string assetName)
    {
        // Getters like this one load from the "settings" bundle as ScriptableObject and cast with
        // as, so an asset of another type comes back as null instead of throwing.
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as IStagesContainer;
    }

    /// <summary>
    ///   <para>Load .asset from SettingsBundles </para>
    /// </summary>
    public BusinessSettings GetBusinessPackSettingsAsset(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as BusinessSettings ;
    }

    /// <summary>
    ///   <para>Load .asset from SettingsBundles </para>
    /// </summary>
    public AdvertisementSettings GetAdvertisementSettingsAsset(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as AdvertisementSettings ;
    }

    /// <summary>
    ///   <para>Load .asset from SettingsBundles </para>
    /// </summary>
    public AllGiftsPacks GetAllGiftsPacksAsset(string path = null, string assetName = GiftsConstants.PACK_ALL_GIFTS_PACKS)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as AllGiftsPacks ;
    }

    /// <summary>
    ///   <para>Load .asset from SettingsBundles </para>
    /// </summary>
    public TooltipDatabase GetTooltipsAsset(string path = null, string assetName = GameConstants.PATH_TO_TOOLTIPS)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as TooltipDatabase ;
    }

    /// <summary>
    ///   <para>Load .asset from SettingsBundles </para>
    /// </summary>
    public LevelBoostersSettingsPack GetLevelBoosterSettingsPack(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as LevelBoostersSettingsPack ;
    }

    /// <summary>
    ///   <para>Load .asset from SettingsBundles </para>
    /// </summary>
    public BoostersSettings GetBoosterSettings(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as BoostersSettings ;
    }

    /// <summary>
    ///   <para>Load .asset from SettingsBundles </para>
    /// </summary>
    public LevelBoostersSettingsPack GetLevelBoostersSettings(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as LevelBoostersSettingsPack ;
    }

    /// <summary>
    ///   <para>Load .asset from SettingsBundles </para>
    /// </summary>
    public Match3Engine.NewFUE.FUESettings GetFUESettings(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as Match3Engine.NewFUE.FUESettings ;
    }

    public Assets.Scripts.Quests.QuestsDatabase GetQuestsDatabase(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as Assets.Scripts.Quests.QuestsDatabase;
    }


    public BuildingSettingsSpace.BuildingsSettings GetBuildingSettings(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as BuildingSettingsSpace.BuildingsSettings;
    }

    public Shop.ShopPacksStorage GetShopSettings(string path = null, string assetName = GameConstants.PATH_TO_SHOP_SETTINGS)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as Shop.ShopPacksStorage;
    }

    public Training.TrainingSettings GetTrainingSettings(string path = null, string assetName = GameConstants.PATH_TO_TRAINING_SETTINGS)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as Training.TrainingSettings;
    }

    /// <summary>
    ///   <para>Load .asset from SettingsBundles Root</para>
    /// </summary>
    public ScriptableObject GetPasserDataBase(string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", "PassersData", assetName, "asset");
    }

    /// <summary>
    ///   <para>Load .asset from SettingsBundles </para>
    /// </summary>
    public ScriptableObject GetScriptableObject(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset");
    }

    /// <summary>
    ///   <para>Load level data from SettingsBundles </para>
    /// </summary>
    public LevelData GetMatch3LevelData(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as LevelData ;
    }
    
    /// <summary>
    ///   <para>Load text style atlases settings</para>
    /// </summary>
    public TextStyleAtlassesSettings GetTextStyleAtlassesSettings(string path, string assetName)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as TextStyleAtlassesSettings ;
    }
    
    /// <summary>
    ///   <para>Load sharing settings</para>
    /// </summary>
    public SharingSettings GetSharingSettings(string path = null, string assetName = GameConstants.PATH_TO_SHARING_SETTINGS)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as SharingSettings ;
    }

    /// <summary>
    ///   <para>Load sharing settings</para>
    /// </summary>
    public OpenGraphSharingSettings GetOGSharingSettings(string path = null, string assetName = GameConstants.PATH_TO_OG_SHARING_SETTINGS)
    {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName, "asset") as OpenGraphSharingSettings ;
    }    

    /// <summary>
    ///   <para>Load .asset from SettingsBundles </para>
    /// </summary>
    public T GetSettingsAsset<T>(string bundleName, string path, string assetName, string extension) where T : UnityEngine.Object
    {
        string fullPath;
        // A null or empty path puts the asset straight under Assets/SettingsBundles; otherwise
        // path "Shop" with asset "Packs" gives Assets/SettingsBundles/Shop/Packs.asset.
        if (string.IsNullOrEmpty(path))
        {
            fullPath = string.Format("{0}/{1}.{2}", "Assets/SettingsBundles", assetName, extension);
        }
        else
        {
            fullPath = string.Format("{0}/{1}/{2}.{3}", "Assets/SettingsBundles", path, assetName, extension);
        }
        return GetBundleAsset<T>(bundleName, fullPath);
    }

    /// <summary>
    ///   <para>Load atlas from correct bundle</para>
    /// </summary>
    public T GetLocationAtlasAsset<T>(string bundleName, string assetName) where T : SpriteAssetData
    {
        string prefix = string.Empty;
        // SD devices read atlases from an SD/ subfolder of the same bundle, so asset "a" becomes
        // Assets/Art/Locations/Atlases/SD/a.asset.
        if (GetAssetBundleVariant() == AssetBundlesVariant.GraphicsSD)
        {
            prefix = "SD/";
        }
        string fullPath = string.Format("{0}/{1}{2}.{3}", "Assets/Art/Locations/Atlases", prefix, assetName, "asset");

        return GetBundleAsset<T>(bundleName, fullPath);
    }

    /// <summary>
    ///   <para>Load material from correct bundle</para>
    /// </summary>
    public Material GetLocationAsset(string bundleName, string assetName, string assetPath)
    {
        string prefix = string.Empty;
        // Unlike atlases, SD materials change both the path and the bundle, which gets "sd"
        // appended to its name.
        if (GetAssetBundleVariant() == AssetBundlesVariant.GraphicsSD)
        {
            prefix = "SD/";
            bundleName += "sd";
        }
        string fullPath = string.Format("{0}/{1}{2}.{3}", assetPath, prefix, assetName, "mat");
        return GetBundleAsset<Material>(bundleName, fullPath);
    }

    /// <summary>
    ///   <para>Load asset from AssetBundle</para>
    /// </summary>
    public T GetBundleAsset<T>(string bundleName, string fullPath, bool useAssetCache = true) where T : UnityEngine.Object
    {
        // The per-bundle asset map is created on first request, even for a bundle that is not
        // loaded yet.
        if (!_assetsCache.ContainsKey(bundleName))
        {
            _assetsCache.Add(bundleName, new Dictionary<string, UnityEngine.Object>());
        }
        // The key joins the type name and the path, so the same path requested as two types is
        // cached twice.
        string key = typeof(T) + fullPath;

        if (!_assetsCache[bundleName].ContainsKey(key))
        {
            T t = default(T);
            if (IsBundlesDisabled())
            {
            }
            else
            {
                t = LoadAssetFromBundle<T>(bundleName, fullPath);
            }

            // A null result is returned without caching, so a later call tries again, for example
            // after the bundle finishes downloading.
            if (!useAssetCache || t == null)
            {
                return t;
            }
            _assetsCache[bundleName].Add(key, t);
        }
        return _assetsCache[bundleName][key] as T;
    }


    /// <summary>
    ///   <para>Load asset from AssetBundle</para>
    /// </summary>
    public T GetBundleAssetByName<T>(string bundleName, string assetName, bool useAssetCache = true) where T : UnityEngine.Object
    {
        if (!_assetsCache.ContainsKey(bundleName))
        {
            _assetsCache.Add(bundleName, new Dictionary<string, UnityEngine.Object>());
        }
        string key = typeof(T) + assetName;

        // If the loaded bundle lacks the asset, the null result is cached when caching is on,
        // unlike GetBundleAsset, so later calls return null without reloading.
        if (!_assetsCache[bundleName].ContainsKey(key))
        {
            T t = default(T);
            if (IsBundlesDisabled())
            {
            }
            else
            {
                // Throws when the bundle is not in the bundle cache, because
                // LoadAssetFromBundleByName rethrows.
                t = LoadAssetFromBundleByName<T>(bundleName, assetName);
            }

            if (!useAssetCache)
            {
                return t;
            }
            _assetsCache[bundleName].Add(key, t);
        }
        return _assetsCache[bundleName][key] as T;
    }
    #endregion

    #region --- LOAD BUNDLES ---

    /// <summary>
    /// Static, so loaded bundles outlive this component; Init unloads whatever is left.
    /// </summary>
    static Dictionary<string, AssetBundleCached> _bundlesCache = new Dictionary<string, AssetBundleCached>(); // loaded assetbundles

    /// <summary>
    ///   <para>Check asset bundle is load</para>
    /// </summary>
    public bool IsAssetBundleLoaded(string bundleName)
    {
        return _bundlesCache.ContainsKey(bundleName) || IsBundlesDisabled();
    }

    /// <summary>
    ///   <para>Load asset bundle by anme</para>
    /// </summary>
    public void LoadAssetBundle(string bundleName, bool necessaryLoad = true)
    {
        // The coroutine checks again after waiting for the cache, because a second call can start
        // before the first one registers its name.
        if (!_bundlesCache.ContainsKey(bundleName) && !_bundlesLoadingWWW.ContainsKey(bundleName))
        {
            StartCoroutine(LoadAssetBundleWWW(bundleName, necessaryLoad));
        }
    }

    /// <summary>
    ///   <para>Unload asset bundle</para>
    /// </summary>
    public void UnloadAssetBundle(string bundleName, bool unloadAllLoadedObjects = false)
    {
        // Cached assets are dropped first so later getters reload rather than hand out objects
        // from the unloaded bundle; Resources.UnloadUnusedAssets then frees what nothing
        // references.
        if (_bundlesCache.ContainsKey(bundleName))
        {
            _assetsCache.Remove(bundleName);
            _bundlesCache[bundleName].Bundle.Unload(unloadAllLoadedObjects);
            _bundlesCache.Remove(bundleName);
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    ///   <para>Check bundle is cached</para>
    /// </summary>
    public bool IsBundleCached(string bundleName)
    {
        if (!UseCacheToDownload(bundleName))
            return false;

        // Throws through GetBundleURL when no server params exist for this name.
        string bundleURL = GetBundleURL(bundleName);
        int bundleVersion = GetBundleFullVersion(bundleName);

        // True only when the cache is ready and holds this URL at exactly this version.
        return Caching.ready && Caching.IsVersionCached(bundleURL, bundleVersion);
    }

    /// <summary>
    ///   <para>Get bundle loading progress</para>
    /// </summary>
    public float GetBundleLoadingProgress(string bundleName)
    {
        // A name still marked with a null WWW, during the setup before its request exists, reports
        // 0 just like an unknown name.
        if (IsAssetBundleLoaded(bundleName))
            return 1f;

        if (_bundlesLoadingWWW.ContainsKey(bundleName))
        {
            WWW www = _bundlesLoadingWWW[bundleName];
            if (www != null)
                return www.progress;
        }
        return 0f;
    }

    /// <summary>
    ///   <para>Get bundle full version</para>
    /// </summary>
    public int GetBundleFullVersion(string bundleName)
    {
        // The dictionary indexer throws for a name with no registered params.
        return _serverBundles[bundleName].fullVersion;
    }

    /// <summary>
    ///   <para>Add bundle params to dictionary</para>
    /// </summary>
    public void AddBundleParams(BundleParams bp)
    {
        // The first params registered for a name stay in place; later ones for that name are
        // ignored until ClearBundleParams.
        if (!_serverBundles.ContainsKey(bp.name))
            _serverBundles.Add(bp.name, bp);
    }

    /// <summary>
    ///   <para>Check server contains bundle by name</para>
    /// </summary>
    public bool IsServerContainsBundle(string bundleName)
    {
        return _serverBundles.ContainsKey(bundleName);
    }

    /// <summary>
    ///   <para>Get bundle params by name</para>
    /// </summary>
    public BundleParams GetServerBundleParams(string bundleName)
    {
        return _serverBundles[bundleName];
    }
    #endregion

    #region --- ASSETBUNDLE VARIANT ---
    /// <summary>
    /// Bundle names containing location_ anywhere, since the pattern is unanchored, keep their name
    /// without a variant postfix.
    /// </summary>
    static Regex _ignorePostfixRegex = new Regex("location_");

    private AssetBundlesVariant CalculateAssetBundleVariant()
    {
        // A side of at most 900 pixels or under 1024 MB of memory selects SD: 1920x1080 with 2048
        // MB is HD, while 1280x800 is SD.
        if (Screen.height <= 900 || Screen.width <= 900 || SystemInfo.systemMemorySize < 1024)
        {
            return AssetBundlesVariant.GraphicsSD;
        }
        return AssetBundlesVariant.GraphicsHD;
    }

    /// <summary>
    ///   <para>Append postfix to bundle name</para>
    /// </summary>
    public string AppendVariantName(string bundleName)
    {
        if (_ignorePostfixRegex.IsMatch(bundleName))
            return bundleName;

        string prefix;
        switch (_variant)
        {
            case AssetBundlesVariant.GraphicsSD:
                prefix = ResourceManager.GetGameSettings().BundlesPostfixSD;
                break;
            default:
                prefix = ResourceManager.GetGameSettings().BundlesPostfixHD;
                break;
        }

        // The postfix is appended directly with no separator.
        return string.Format("{0}{1}", bundleName, prefix);
    }

    /// <summary>
    ///   <para>Get current AsetBundleVariant </para>
    /// </summary>
    public AssetBundlesVariant GetAssetBundleVariant()
    {
        return _variant;

    }
    #endregion

    #region --- WWW ---
    private IEnumerator LoadAssetBundleWWW(string bundleName, bool necessaryLoad)
    {
        // LoadFromCacheOrDownload relies on the platform cache, so nothing starts until it is
        // ready.
        while (!Caching.ready)
            yield return null;

		if (_bundlesCache.ContainsKey(bundleName) || _bundlesLoadingWWW.ContainsKey(bundleName))
			yield break;

        Caching.expirationDelay = ResourceManager.GetGeneralSettings().cacheExpirationDelay;

        if(ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("Load Asset Bundle " + bundleName);

        string bundleURL = GetBundleURL(bundleName);
        int bundleVersion = GetBundleFullVersion(bundleName);

		// A null placeholder marks the name as loading before the request exists, so
		// LoadAssetBundle does not start a duplicate.
		_bundlesLoadingWWW.Add (bundleName, null);

		// The using block disposes the request on both exits, including the yield break after an
		// error.
		using (WWW www = WWW.LoadFromCacheOrDownload(bundleURL, bundleVersion))
		{
			_bundlesLoadingWWW[bundleName] = www;

		    string error = null;
			float loadTime =0f;
			float allLoadTime = 0f;
			float progress = 0f;
			float stepProgress = 0f;
			int frameCount = 0;
			float cachedProgress = 0f;
			// Runs once per frame; unscaled time keeps the timeout independent of Time.timeScale.
			while (!www.isDone && string.IsNullOrEmpty(error))
			{					
			    error = www.error;
				loadTime += Time.unscaledDeltaTime;
				allLoadTime += Time.unscaledDeltaTime;

				progress = www.progress;
				frameCount++;
				// Each 30-second window compares progress with the previous check: 0.40 at both
				// checks with more than 5 frames between them becomes a timeout, while 0.40 to
				// 0.45 starts a new window.
				if(loadTime >= CHECK_TIMEOUT_TIME)
				{						
					if(progress - stepProgress <= Mathf.Epsilon)
					{
						if(frameCount> MIN_FRAME_COUNT)
						{
							error = TIMEOUT_ERROR;
							cachedProgress = progress;
						}
					}
					loadTime = 0f;
					stepProgress = progress;
					frameCount = 0;
				}

				yield return null;
			}

			// Picks up an error reported on the frame isDone ended the loop.
			if (string.IsNullOrEmpty(error))
				error = www.error;

			if(ResourceManager.GetGeneralSettings().DebugMode)
				Debug.Log(allLoadTime + " " + bundleName);

			if (!string.IsNullOrEmpty(error))
			{
				// Clearing the loading mark lets a later LoadAssetBundle start a fresh download.
				_bundlesLoadingWWW.Remove(bundleName);

                // Only required loads are queued and open the lost-connection popup, whose
                // callback retries every queued bundle; optional loads are only logged in debug
                // mode.
                if (necessaryLoad)
                {
                    if (!_bundlesLoadFailed.Contains(bundleName))
                        _bundlesLoadFailed.Add(bundleName);

                    UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnection(TryReloadFailesBundles);
                }       
             
                if (ResourceManager.GetGeneralSettings().DebugMode)
            		Debug.LogException(new Exception(string.Format("WWW download {0} had an error: {1}", bundleName, error)));	           

				yield break;
			}

			// Reached only without an error; the bundle is cached with the version it was
			// requested at.
			AssetBundle bundle = www.assetBundle;

			_bundlesCache.Add (bundleName, new AssetBundleCached
        	{
				Bundle = bundle,
				Version = bundleVersion
        	});
			_bundlesLoadingWWW.Remove (bundleName);


            if(ResourceManager.GetGeneralSettings().DebugMode)
				Debug.Log("Finish load Asset Bundle " + bundleName);

            if (OnAssetBundleLoad != null)
                OnAssetBundleLoad(bundleName);
		}
    }

    /// <summary>
    ///   <para>Reload failed load bundles</para>
    /// </summary>
    private void TryReloadFailesBundles(PopupCallbackParameters obj)
    {
        // The list is copied and cleared first, so a retry that fails again adds its name to the
        // fresh list rather than to the list being iterated.
        List<string> failed = new List<string>(_bundlesLoadFailed);

        _bundlesLoadFailed.Clear();

        foreach (var item in failed)
        {
            LoadAssetBundle(item);
        }
    }

    /// <summary>
    ///   <para>Unload all bundles</para>
    /// </summary>
    private void UnloadAssetBundles()
    {
        // Unload(false) frees bundle data but keeps assets already loaded from it.
        foreach (var item in _bundlesCache)
        {
            item.Value.Bundle.Unload(false);
        }
        _bundlesCache.Clear();
    }
    #endregion


    #region --- HELPERS ---
    private T LoadAssetFromBundle<T>(string bundleName, string path) where T : UnityEngine.Object
    {
        try
        {
            // A bundle that is not loaded makes the indexer throw, which is logged and turned into
            // null.
            var cachedBundle = _bundlesCache[bundleName];
            return cachedBundle.Bundle.LoadAsset<T>(path);
        }
        catch(Exception e)
        {
            Debug.Log (e);
            return null;
        }
    }

    public bool IsBundlesDisabled()
    {
        return false;
    }

    private bool UseCacheToDownload(string bundleName)
    {
        return _serverBundles != null;
    }

    private T LoadAssetFromBundleByName<T>(string bundleName, string assetName) where T : UnityEngine.Object
    {
        try
        {
            // Rethrows with the bundle name as message and the original error as inner exception.
            var cachedBundle = _bundlesCache[bundleName];
            return cachedBundle.Bundle.LoadAsset<T>(assetName);
        }
        catch (Exception e)
        {
            throw new Exception(bundleName, e);            
        }
    }

    private string GetBundleURL(string bundleName)
    {
        try
        {
            // The fileName value is the URL passed to LoadFromCacheOrDownload and the cache check.
            var bundleParams = _serverBundles[bundleName];
            return bundleParams.fileName;
        }
        catch (Exception e)
        {
            throw new Exception(bundleName, e);
        }
    }

    /// <summary>
    /// The plain version; downloads and cache checks use fullVersion instead.
    /// </summary>
    private int GetBundleVersion(string bundleName)
    {
        try
        {
            var bundleParams = _serverBundles[bundleName];
            return bundleParams.version;
        }
        catch (Exception e)
        {
            throw new Exception(bundleName, e);
        }
    }

    /// <summary>
    /// Get bundle size in bytes
    /// </summary>
    public int GetBundleSize(string bandleName)
    {
        // Read from registered server params; an unknown name throws.
        BundleParams bundleParams = GetServerBundleParams(bandleName);
        return bundleParams.filesize;
    }
    
    /// <summary>
    /// Afterwards URL and version lookups throw for every name until params are added again;
    /// bundles already loaded stay usable.
    /// </summary>
    public void ClearBundleParams()
    {
        _serverBundles.Clear();
    }
    #endregion
}
