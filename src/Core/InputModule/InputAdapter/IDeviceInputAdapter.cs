/*
 * The device side of the input: raw pointer (mouse or finger) events by pointer id and world
 * position, as a device implementation reads them.
 */
using UnityEngine;

namespace Core.InputModule.InputAdapter
{
	public interface IDeviceInputAdapter
	{
		void OnPointerDown(int pointerId, Vector3 position);
		void OnPointerMove(int pointerId, Vector3 position);
		void OnPointerUp(int pointerId, Vector3 position);
	}
}
