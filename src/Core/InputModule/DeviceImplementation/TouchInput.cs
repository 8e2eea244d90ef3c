/*
 * Forwards every current touch to the adapter on each Handle call, passing the touch's fingerId as
 * the pointer id and mapping its phase to a down, move or up call.
 */
using UnityEngine;
using Core.InputModule.InputAdapter;

namespace Core.InputModule.DeviceImplementation
{
	public class TouchInput : IDeviceImplementation
	{
		private Touch _touche;
		private IDeviceInputAdapter _adapter;

		public TouchInput (IDeviceInputAdapter adapter)
		{
			_adapter = adapter;
		}

        public void Handle()
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                _touche = Input.touches[i];

                // Stationary touches match no case and send nothing; Canceled is reported as an
                // up, so the adapter still ends that press.
                switch (_touche.phase)
                {
                    case TouchPhase.Began:
                        _adapter.OnPointerDown(_touche.fingerId, _touche.position);
                        break;
                    case TouchPhase.Moved:
                        _adapter.OnPointerMove(_touche.fingerId, _touche.position);
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        _adapter.OnPointerUp(_touche.fingerId, _touche.position);
                        break;
                }
            }
        }
    }
}
