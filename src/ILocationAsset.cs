using UnityEngine;

/// <summary>
/// UpgradableComponent should implement this interface to be able registered in LocationAssetBundle
/// </summary>
public interface ILocationAsset<T> where T : UnityEngine.Object
{
    void PutObject(T obj);
}
