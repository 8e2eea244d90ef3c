/*
 * Polls the left mouse button on each Handle call and forwards press, drag and release to the
 * adapter, always with pointer id 0.
 */
using UnityEngine;
using Core.InputModule.InputAdapter;

namespace Core.InputModule.DeviceImplementation
{
	public class DesktopInput : IDeviceImplementation
	{
		private IDeviceInputAdapter _adapter;
		private Vector3 _prevPointPosition;

		public DesktopInput (IDeviceInputAdapter adapter)
		{
			_adapter = adapter;
			_prevPointPosition = Vector2.zero;
		}

		public void Handle()
		{
			if (Input.GetMouseButtonDown (0)) {
				_prevPointPosition = Input.mousePosition;
				_adapter.OnPointerDown(0, Input.mousePosition);
			}

			if (Input.GetMouseButton (0)) {
				// On the press frame the stored position equals the current one, so no move is
				// sent; after that, a move is sent only when the cursor has actually shifted.
				if (0 < (_prevPointPosition - Input.mousePosition).magnitude) {
					_prevPointPosition = Input.mousePosition;
					_adapter.OnPointerMove(0, Input.mousePosition);
				}
			}

			if (Input.GetMouseButtonUp (0)) {
				_adapter.OnPointerUp(0, Input.mousePosition);
			}
		}
	}
}
