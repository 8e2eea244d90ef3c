/*
 * Drives a shine effect on a UI Image. Start gives the image its own copy of the shine material,
 * sets its shine parameters and sets the Animator's speed, and Update keeps pushing shineLocation
 * to the shader every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShineHelper : MonoBehaviour
{
	public Material shineMaterial;

	[Range(0f, 2f)]
	public float speed = 0.35f;

	[Range(0f, 1f)]
	public float shineWidth = 0.035f;

	[Range(0f, 1f)]
	public float shineLocation;

	[Range(0f, 2f)]
	public float power = 0.5f;

	private Image _image;

	private void Start()
	{
		_image = ((Component)this).GetComponent<Image>();
		((Graphic)_image).material = Object.Instantiate(shineMaterial);
		((Graphic)_image).material.SetFloat("_ShineLocation", shineLocation);
		((Graphic)_image).material.SetFloat("_ShineWidth", shineWidth);
		((Graphic)_image).material.SetFloat("_Power", power);
		((Component)this).GetComponent<Animator>().speed = speed;
	}

	private void Update()
	{
		((Graphic)_image).material.SetFloat("_ShineLocation", shineLocation);
	}
}
