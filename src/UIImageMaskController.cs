/*
 * Pushes inspector values into the mask properties of the material on mask. ApplyParams writes
 * nothing while isOn is false. Because of ExecuteInEditMode, ApplyOnAwake also applies the values
 * in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIImageMaskController : MonoBehaviour
{
	public Image mask;
	public bool isOn;

	[Space(5)]
	public Texture2D texture;
	public Vector2 position;
	public Vector2 size;
	public Vector2 pivot;
	public Vector2 scale;
	public float opacity;
	public float additive;
	public bool flipXY;
	public bool mirrorX;
	public bool mirrorY;

	[Space(5)]
	public bool ApplyOnAwake;


	private void Awake()
	{
		if (ApplyOnAwake)
			ApplyParams();
	}


	public void ApplyParams()
	{
		if (isOn == true)
		{
			mask.material.SetTexture("_MaskTex", texture);
			mask.material.SetFloat("_MaskCenterX", position.x);
			mask.material.SetFloat("_MaskCenterY", position.y);
			mask.material.SetFloat("_MaskSizeX", size.x);
			mask.material.SetFloat("_MaskSizeY", size.y);
			mask.material.SetFloat("_MaskPivotX", pivot.x);
			mask.material.SetFloat("_MaskPivotY", pivot.y);
			// A mirror flag sends the scale negated, e.g. scale.x 1.5 with mirrorX becomes -1.5.
			mask.material.SetFloat("_MaskScaleX", mirrorX ? -scale.x : scale.x);
			mask.material.SetFloat("_MaskScaleY", mirrorY ? -scale.y : scale.y);

			mask.material.SetFloat("_MaskOpacity", opacity);
			mask.material.SetFloat("_MaskAdditive", additive);
			// The bool is passed as a float, 0 or 1.
			mask.material.SetFloat("_FlipXY", flipXY == false ? 0 : 1);
		}
	}
}
