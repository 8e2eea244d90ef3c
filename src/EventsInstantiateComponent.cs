/*
 * Lets animation events fire inspector-set UnityEvents, chosen by the event's string parameter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventsInstantiateComponent : MonoBehaviour
{
	/// <summary>
	/// Use this flag to identify animation event exactly
	/// </summary>
	[System.Serializable]
	public struct m_AnimationEvent
	{
		public string name;
		public UnityEvent m_event;
	}

	[Tooltip("Use Function - \"Event\"")]
	public List<m_AnimationEvent> events;

	public virtual void Event(AnimationEvent eventName)
	{
		// Only the first entry with a matching name is invoked. Names with no match are ignored.
		int _index = events.FindIndex(e => e.name == eventName.stringParameter);
		if( _index != -1 )
		{
			events[_index].m_event.Invoke();
		}
	}

}
