/*
 * Swaps in a material on a skinned mesh when its skin is shown, and leaves the material in place
 * when hidden.
 */
using UnityEngine;

public class BuildingSkinMeshMaterialComponent : BuildingSkinComponent {
	public Material material;
	public SkinnedMeshRenderer targetSkinnedMeshRenderer;

	/// <summary>
	/// The base isn't called, so the object's active state is left alone. The base OnComplete does
	/// nothing.
	/// </summary>
	public override void ForceSetSkin (bool value)
	{
		if (value) {
			targetSkinnedMeshRenderer.material = material;
		}
		OnComplete ();
	}

	public override void SetSkin (bool value, BuildingTransitionType type)
	{
		if (value) {
			targetSkinnedMeshRenderer.material = material;
		}
		base.SetSkin (value, type);
	}
}
