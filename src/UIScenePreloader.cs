/*
 * Registers a scene's UI windows with UIMainController.Instance when the scene object wakes, and
 * undoes that registration when it is destroyed. Awake registers the windows already placed in the
 * scene, then loads from prefabs any window the controller does not yet have, then deactivates the
 * windows listed as unused. OnDestroy removes every instance in preloadInstances, including the
 * ones loaded from prefabs, and reactivates the unused windows.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIScenePreloader : MonoBehaviour
{
	public UIBaseWindow[] preloadPrefabs;

	/// <summary>
	/// Holds the scene's own window instances; Awake also appends the windows it loads from
	/// prefabs, so OnDestroy removes both kinds.
	/// </summary>
	public List<UIBaseWindow> preloadInstances;

	/// <summary>
	/// Entries are used only for their nameId, to find the controller's registered window of that
	/// name.
	/// </summary>
	public List<UIBaseWindow> unusedWindows;

	/// <summary>
	/// Only SetAsFirstSibling changes anything; any other value leaves new windows where the load
	/// put them.
	/// </summary>
	public Sibling sibling = Sibling.SetAsLastSibling;

	private void Awake()
	{
		foreach (UIBaseWindow preloadInstance in preloadInstances)
		{
			// Scene instances are registered before the prefab loop, so the HasWindow check below
			// can take them into account.
			UIMainController.Instance.AddWindow(preloadInstance);
		}
		foreach (UIBaseWindow prefab in preloadPrefabs)
		{
			// A prefab is skipped when a window with its nameId is already registered, so the same
			// window is not loaded twice.
			if (!UIMainController.Instance.HasWindow(prefab.nameId))
			{
				UIBaseWindow window = UIMainController.Instance.LoadWindowByPrefab(prefab, true);
				preloadInstances.Add(window);
				if (sibling == Sibling.SetAsFirstSibling)
				{
					window.transform.SetAsFirstSibling();
				}
			}
		}
		foreach (UIBaseWindow unusedWindow in unusedWindows)
		{
			// Hides the controller's registered copy of the window, not the entry in this list.
			UIMainController.Instance.GetWindow(unusedWindow.nameId).gameObject.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		// The controller may already be gone when the scene is torn down, so nothing is removed or
		// reactivated without an instance.
		if (UIMainController.HasInstance())
		{
			foreach (UIBaseWindow preloadInstance in preloadInstances)
			{
				UIMainController.Instance.RemoveWindow(preloadInstance);
			}
			foreach (UIBaseWindow unusedWindow in unusedWindows)
			{
				UIMainController.Instance.GetWindow(unusedWindow.nameId).gameObject.SetActive(true);
			}
		}
	}
}
