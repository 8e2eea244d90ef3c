/*
 * Puts this object's TrailRenderer on the Particles sorting layer when it starts.
 */
using UnityEngine;

public class TrailSortLayer : MonoBehaviour {
	// Use this for initialization
	private void Start () {
		setTrailRenderer ();
	}
	
	public void setTrailRenderer () {
		TrailRenderer trailRenderer = GetComponent<TrailRenderer> ();
		trailRenderer.sortingLayerName = "Particles";
	}
}
