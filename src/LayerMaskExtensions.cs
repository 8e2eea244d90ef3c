/*
 * Layer mask test used by trigger objects: whether a GameObject layer is one of the mask's layers.
 */
using UnityEngine;

public static class LayerMaskExtensions
{
	public static bool Contains(this LayerMask mask, int layer)
	{
		return (mask & (1 << layer)) != 0;
	}
}
