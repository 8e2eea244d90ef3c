/*
 * Turns the current child objects into spawn entries, then respawns one prefab at each saved pose
 * with the saved particle sorting.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class InstantiateParticles : InstantiateComponentsArray
{
	[ContextMenu ("Cache")]
	public void FillObjects ()
	{
		FillObjects (null);
	}

	/// <summary>
	/// Records each child's world pose and its particle sorting, then destroys the child. Every
	/// entry gets the same obj, which is null from the context menu.
	/// </summary>
	public void FillObjects (GameObject obj)
	{
		objects = new ObjectData[transform.childCount];
		int index = 0;
		// The children are copied to a list first, because destroying them while enumerating the
		// transform would change what is being enumerated.
		List<Transform> childTransforms = transform.Cast<Transform> ().ToList ();
		foreach (Transform tr in childTransforms) {

			ParticleSystemRenderer r = tr.gameObject.GetComponent<ParticleSystemRenderer>();
			int order = 0;
			// Children without a particle renderer keep order 0 and the "default" layer.
			string layer = "default";
			if(r != null) {
				order = r.sortingOrder;
				layer = r.sortingLayerName;
			}

			objects [index] = new ObjectData (tr.position, tr.eulerAngles, obj, order, layer);
			index++;
			DestroyImmediate (tr.gameObject);
		}
	}

    [ContextMenu ("Instantiate")]
	public void InstantiateEditor ()
	{
		foreach (var o in objects) {
			// Resetting first makes each entry spawn, even if it fired before.
			o.ResetTrigger ();
			GameObject _newGo = o.InstantiateAsChildTrigger (transform);
			if(_newGo != null) {
				// Copies the recorded sorting onto the new particle renderer, because
				// InstantiateAsChildTrigger doesn't apply it.
				ParticleSystemRenderer r = _newGo.GetComponent<ParticleSystemRenderer>();
				if (r != null && o != null) {
					r.sortingOrder = o.orderInLayer;
					r.sortingLayerName = o.sortingLayer;
				}
			}
		}
	}

	/// <summary>
	/// Same as InstantiateEditor, but callable from code rather than the context menu.
	/// </summary>
	public void InstantiateAllAsChild ()
	{
		foreach (var o in objects) {
			o.ResetTrigger ();
			GameObject _newGo = o.InstantiateAsChildTrigger (transform);
			if(_newGo != null) {
				ParticleSystemRenderer r = _newGo.GetComponent<ParticleSystemRenderer>();
				if (r != null) {
					r.sortingOrder = o.orderInLayer;
					r.sortingLayerName = o.sortingLayer;
				}
			}
		}
	}
}
