/*
 * On first Instance access, lazily creates a GameObject named after T with a T component and keeps
 * it as the single instance.
 */
using SimpleJSON;
using System;
using UnityEngine;

public class SimpleMonoSingleton<T> : MonoBehaviour
    where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{

		get
		{
			// The casts use Unity's equality, so a destroyed instance counts as null and a new one
			// is created.
			if ((UnityEngine.Object)_instance != (UnityEngine.Object)null)
			{
				return _instance;
			}

			var gameObj = new GameObject(typeof(T).Name);
			var mono = gameObj.AddComponent<T>();
            _instance = mono;
	
			return mono;
		}
	}

    
}
