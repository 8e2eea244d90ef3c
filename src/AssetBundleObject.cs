/*
 * Serializable wrapper around a typed Unity object reference, marked with an AssetPath attribute
 * that names its bundle and path fields; the AnimationClip subclass fixes the type.
 */
using System;
using UnityEngine;


[Serializable]
public class AssetBundleObject<T> where T : UnityEngine.Object
{
    protected string bundleName;
    protected string bundlePath;

    [SerializeField, AssetPath(propertyBundleName = "bundleName", propertyAssetName = "bundlePath")]
    private T m_Source;

    public T GetSource()
    {
        return this.m_Source;
    }
}

[Serializable]
public class AssetBundleAnimationClip : AssetBundleObject<AnimationClip>
{

}
