/*
 * A mesh built at runtime (such as a building's shadow or highlight) whose tint is its renderer's
 * material colour; setting color recolours it at once.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class GeneratedMesh : MonoBehaviour
{
	private Color _color = Color.white;

	public Color color
	{
		get { return _color; }
		set
		{
			_color = value;
			Renderer meshRenderer = GetComponent<Renderer>();
			if (meshRenderer != null && meshRenderer.material != null)
			{
				meshRenderer.material.color = _color;
			}
		}
	}
}
