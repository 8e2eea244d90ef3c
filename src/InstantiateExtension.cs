/*
 * Extension methods, callable from any UnityEngine.Object, that clone a component's GameObject and
 * return the component on the clone. The clone is always activated, even if the template is
 * inactive. Its world rotation and local scale are copied from the template. Two overloads keep
 * the template's parent and position and differ in sibling order. The third reparents the clone
 * and places it at the new parent's position.
 */
using UnityEngine;

public static class InstantiateExtension
{
	public static T InstantiateClone<T>(this UnityEngine.Object component, T item) where T : Component
	{
		T clone = UnityEngine.Object.Instantiate<T>(item);
		// After reparenting, the world position, rotation and local scale are set explicitly.
		// Under a parent with a different scale, the world scale can differ from the template's.
		clone.transform.SetParent(item.transform.parent);
		clone.gameObject.SetActive(true);
		clone.transform.position = item.transform.position;
		clone.transform.rotation = item.transform.rotation;
		clone.transform.localScale = item.transform.localScale;
		// This overload always puts the clone first among its siblings.
		clone.transform.SetAsFirstSibling();
		return clone;
	}
	
	public static T InstantiateClone<T>(this UnityEngine.Object component, T item, Transform parent, Sibling sibling = Sibling.SetAsLastSibling) where T : Component
	{
		T clone = UnityEngine.Object.Instantiate<T>(item);
		clone.transform.SetParent(parent);
		clone.gameObject.SetActive(true);
		// The clone is placed at the parent's origin, not at the template's position.
		clone.transform.position = parent.transform.position;
		clone.transform.rotation = item.transform.rotation;
		clone.transform.localScale = item.transform.localScale;
		
		switch (sibling)
		{
			case Sibling.SetAsFirstSibling:
				clone.transform.SetAsFirstSibling();
				break;
			case Sibling.SetAsLastSibling:
				clone.transform.SetAsLastSibling();
				break;
		}
		
		return clone;
	}	
	
	public static T InstantiateClone<T>(this UnityEngine.Object component, T item, Sibling sibling) where T : Component
	{
		// Only this overload accepts a null template, returning null instead of failing.
		if (item == null)
			return null;
		
		T clone = UnityEngine.Object.Instantiate<T>(item);
		clone.transform.SetParent(item.transform.parent);
		clone.gameObject.SetActive(true);
		clone.transform.position = item.transform.position;
		clone.transform.rotation = item.transform.rotation;
		clone.transform.localScale = item.transform.localScale;
		
		switch (sibling)
		{
		case Sibling.SetAsFirstSibling:
			clone.transform.SetAsFirstSibling();
			break;
		case Sibling.SetAsLastSibling:
			clone.transform.SetAsLastSibling();
			break;
		}
		
		return clone;
	}	
}
