/*
 * Base class for the game's scene singletons. Instance returns the registered instance, else finds
 * one in the loaded scenes, else creates a GameObject named after T with T added to it, kept across
 * scene loads (DontDestroyOnLoad) as the game's code expects of its singletons. Init runs
 * once per instance, on its Awake or on the first access through Instance, whichever comes first;
 * subclasses override it (calling base.Init) instead of Awake. A second instance that wakes while
 * one is registered removes itself. OnDestroy clears the registration, so HasInstance turns false
 * and the next access finds or creates a new one.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T _instance;

	private bool _isInitialized;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				T found = FindObjectOfType<T>();
				if (found != null)
				{
					Register(found);
				}
				else
				{
					CreateInstance(true);
				}
			}

			return _instance;
		}
	}

	/// <summary>
	/// True while a live instance is registered; never creates one.
	/// </summary>
	public static bool HasInstance
	{
		get { return _instance != null; }
	}

	/// <summary>
	/// Creates the instance on a new GameObject unless one is already registered. With
	/// dontDestroyOnLoad the object survives scene loads.
	/// </summary>
	public static T CreateInstance(bool dontDestroyOnLoad = true)
	{
		if (_instance != null)
		{
			return _instance;
		}

		GameObject go = new GameObject(typeof(T).Name);
		if (dontDestroyOnLoad)
		{
			DontDestroyOnLoad(go);
		}

		T instance = go.GetComponent<T>();
		if (instance == null)
		{
			instance = go.AddComponent<T>();
		}

		Register(instance);
		return _instance;
	}

	private static void Register(T instance)
	{
		_instance = instance;
		instance.InitOnce();
	}

	private void InitOnce()
	{
		if (_isInitialized)
		{
			return;
		}

		_isInitialized = true;
		Init();
	}

	protected virtual void Awake()
	{
		if (_instance == null)
		{
			Register((T)this);
		}
		else if (_instance != this)
		{
			Debug.LogWarning("Second instance of " + typeof(T).Name + " removed from " + name);
			Destroy(this);
		}
	}

	protected virtual void Init()
	{
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
