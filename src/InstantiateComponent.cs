/*
 * Spawns a prefab once at a set pose, either free or under this object, until ResetTrigger allows
 * another spawn.
 */
using UnityEngine;
using UnityEngine.Events;

public class InstantiateComponent : MonoBehaviour
{
	[SerializeField, DropProperty(DropPropertyAttribute.Type.Position)]
	private Vector3 m_position;

	[SerializeField, DropProperty(DropPropertyAttribute.Type.Rotation)]
	private Vector3 m_rotation;

	/// <summary>
	/// Guards both spawn methods, so the second and later calls do nothing until reset.
	/// </summary>
	bool triggered;

	[SerializeField]
	private GameObject m_gameObject;

	public void InstantiateTrigger()
	{
		if( !triggered )
		{
			Instantiate(m_gameObject, m_position, Quaternion.Euler(m_rotation));
			triggered = true;
		}
	}

	public void InstantiateAsChildTrigger()
	{
		if( !triggered )
		{
			GameObject _newGo = Instantiate(m_gameObject, m_position, Quaternion.Euler(m_rotation));
			// By default SetParent keeps the world pose, so m_position stays a world-space
			// position.
			_newGo.transform.SetParent(transform);
			triggered = true;
		}
	}

	public void ResetTrigger()
	{
		triggered = false;
	}
}
