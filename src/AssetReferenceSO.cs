/*
 * A ScriptableObject holding one reference to any Unity asset.
 */
using UnityEngine;

public class AssetReferenceSO : ScriptableObject
{
    public Object asset;
}
