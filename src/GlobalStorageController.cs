/*
 * Lazily created shared holder for one LocalStorage, built on the first Instance access; the
 * public constructor can still make separate instances, each with its own storage.
 */
using UnityEngine;
using EncryptStringSample;
using SimpleJSON;

public class GlobalStorageController
{
    private static GlobalStorageController _instance;

    public LocalStorage LocalStorage { get; private set; }

    public static GlobalStorageController Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new GlobalStorageController();
            }
            return _instance;
        }
    }

    public GlobalStorageController()
    {
        LocalStorage = new LocalStorage();
    }
}
