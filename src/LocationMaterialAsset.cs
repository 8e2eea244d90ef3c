/*
 * While enabled, shows a material loaded from a bundle on a MeshRenderer, and removes it again on
 * disable.
 */
using UnityEngine;

#region LocationMaterialAsset

public class LocationMaterialAsset : MonoBehaviour
{
	public string bundleName;

	public MeshRenderer meshRenderer;

	public string materialPath;

	public string materialName;

	private void OnEnable()
	{
		SetMeshRendererMaterial();
	}

	private void OnDisable()
	{
		meshRenderer.sharedMaterial = null;
	}

	[ContextMenu("Set MeshRenderer material")]
	public void SetMeshRendererMaterial()
	{
		// Needs an AssetBundlesLoader instance. The context menu lets the same lookup be run by
		// hand from the inspector.
		meshRenderer.sharedMaterial = MonoSingleton<AssetBundlesLoader>.Instance.GetLocationAsset(bundleName, materialName, materialPath);
	}
}

#endregion
