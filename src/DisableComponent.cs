/*
 * Deactivates its own GameObject in its first Start, so an object that is active in the editor
 * starts hidden at runtime.
 */
using UnityEngine;

public class DisableComponent : MonoBehaviour 
{
	void Start()
	{
		gameObject.SetActive(false);
	}
}
