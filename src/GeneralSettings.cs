/*
 * Holds build and environment configuration as an asset: the server environment, debug switches,
 * version numbers and server base URLs. The debug state, the bundle version number and the base
 * URL are worked out from these fields each time they are read. Runtime-only server flags take
 * precedence over the serialized ones.
 */
using System;
using UnityEngine;

[Serializable]
public class GeneralSettings : ScriptableObject
{
	public enum Environment
	{
		Office,
		Staging,
		Production,
		/// <summary>
		/// Development is an alias of Office, so both have the value 0 and share the same slot in
		/// serverBaseUrls.
		/// </summary>
		Development = Office
	}

	public enum MajorBundleVersion
    {
    	Dev = 1,
		Staging = 2,
		Production = 3
    }

    public bool DontEncryptLocalSaves;
    public bool DisableDebugLogger;
    public bool DisableAnalyticsLogger { get { return !DebugMode; } }

    
    public bool disableAssetBundlesInEditMode = true;
    /// <summary>
    /// These flags are never stored in the asset; they hold only what runtime code assigns.
    /// </summary>
    [NonSerialized]
    public bool serverDebugMode;
    [NonSerialized]
    public bool serverTestMode;
    [SerializeField]
    private bool _debugMode;

    public bool DebugMode
    {
    	set { _debugMode = value; }
        // Server debug mode wins even in production. Otherwise production forces false, and other
        // environments use the serialized flag.
        get
        {
            if (serverDebugMode)
            {
            	return true;
            }

            if (IsProductionBuild())
            {
            	return false;
            }

            return _debugMode;
        }
    }

    public bool dontLoadServerSave;
    public bool disableServerInEditMode;
    public int cacheExpirationDelay;
	public MajorBundleVersion majorBundleVersion;

	[SerializeField]
	public string aplicationVersion;
	int BUNDLE_VERSION_ITERATION = 10;
    [SerializeField]
	public int bundleVersion;
	[SerializeField]
	public string androidVersionCode;
	[SerializeField]
	public string iosBuildNumber;
    [SerializeField]
    public string webglBuildNumber;

	public int MajorBundleVersionInt
	{
		// Adds the major version to the bundle version times the iteration: Staging (2) with
		// bundleVersion 5 gives 2 + 5 * 10 = 52.
		get { return (int) majorBundleVersion + bundleVersion * BUNDLE_VERSION_ITERATION; }
	}

    public string[] serverBaseUrls;
	public Environment environment;
	public string newUserName;

    public bool IsProductionBuild()
    {
	    return environment == Environment.Production;
    }

    public string GetBaseURL()
    {
	    // Uses the environment's integer value as the index, so the array needs its entries in
	    // Office, Staging, Production order; Office and Development both read index 0.
	    return serverBaseUrls[(int) environment];
    }

    public string GetVersionText()
    {
	    var bundleVersion = MajorBundleVersionInt;
	    return $"{Application.version} ({androidVersionCode}) bv={bundleVersion}";
    }

	public int GetBuildNumber()
	{
		// Parses the Android version code whatever the platform: a non-numeric string throws
		// FormatException, and a null string yields 0.
		return Convert.ToInt32(androidVersionCode);
	}
}
