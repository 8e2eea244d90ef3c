/*
 * Keeps a list of spawn entries, each with its own prefab, pose, sorting data and one-shot flag.
 * It exposes them by index or spawns them all under this object.
 */
using UnityEngine;

public class InstantiateComponentsArray : MonoBehaviour
{
	[System.Serializable]
	public class ObjectData
	{
		[SerializeField, DropProperty(DropPropertyAttribute.Type.Position)]
		private Vector3 m_position;

		[SerializeField, DropProperty(DropPropertyAttribute.Type.Rotation)]
		private Vector3 m_rotation;

		/// <summary>
		/// Not serialized, because the field is private without SerializeField. It resets when the
		/// object is reloaded.
		/// </summary>
		bool triggered;

		[SerializeField]
		private GameObject m_gameObject;

		/// <summary>
		/// Stored for callers to apply. The spawn methods here don't use the sorting fields.
		/// </summary>
		[SerializeField]
		public string sortingLayer = "default";

		[SerializeField]
		public int orderInLayer;

		public ObjectData (Vector3 p, Vector3 r, GameObject obj, int order = 0, string layer = "default")
		{
			m_position = p;
			m_rotation = r;
			m_gameObject = obj;
			orderInLayer = order;
			sortingLayer = layer;
		}

		public void InstantiateTrigger()
		{
			if (!triggered) {
				Instantiate (m_gameObject, m_position, Quaternion.Euler (m_rotation));
				triggered = true;
			}
		}

		public GameObject InstantiateAsChildTrigger(Transform tr)
		{
			if (!triggered) {
				// With a parent passed, the position and rotation are still read as world space.
				GameObject _newGo = Instantiate (m_gameObject, m_position, Quaternion.Euler (m_rotation),tr);
				triggered = true;
				return _newGo;
			}
			// Returns null when the entry has already fired. Callers must check for it.
			return null;
		}

		public void ResetTrigger()
		{
			triggered = false;
		}
	}

	public ObjectData[] objects;

	/// <summary>
	/// An index outside the array throws.
	/// </summary>
	public void InstantiateTrigger(int i)
	{
		objects [i].InstantiateTrigger ();
	}

	public void InstantiateAsChildTrigger(int i)
	{
		objects [i].InstantiateAsChildTrigger (transform);
	}

	/// <summary>
	/// Entries that already fired are skipped, because their trigger is set.
	/// </summary>
	public void InstantiateAllAsChildTrigger()
	{
		foreach (var o in objects)
			o.InstantiateAsChildTrigger (transform);
	}
}
