/*
 * The board's input. Each frame it reads the device (touch or mouse) while input is not locked;
 * the adapter turns the pointer into the handler (slot) under it and into clicks and swipes,
 * which this passes on with the active visitor: the visitor decides what a click or a swipe does
 * (plain swapping, a booster, a selected rocket). Two clicks on the same handler within the
 * double click time make a double click. LockInput stops all input (animations, windows,
 * tutorial), LockSwap only the swipes.
 */
using System;
using Core.InputModule.DeviceImplementation;
using Core.InputModule.Handlers;
using Core.InputModule.InputAdapter;
using UnityEngine;

namespace Match3Engine
{
	public class ControlAssistant : MonoBehaviour, IGameInput
	{
		public static ControlAssistant main;

		public static event Action<Slot> OnPressStartSlot;
		public static event Action<Slot> OnPressEndSlot;

		public bool _locked;
		public float doubleClickTime = 0.3f;

		private bool _swapLocked;
		private IHandlerVisitor _visitor;
		private IDeviceImplementation _device;
		private IInputHandler _lastClickHandler;
		private float _lastClickTime = -1f;

		/// <summary>
		/// Turns the device's screen positions into world positions for the adapter.
		/// </summary>
		private class WorldPointAdapter : IDeviceInputAdapter
		{
			private readonly IDeviceInputAdapter _target;

			public WorldPointAdapter(IDeviceInputAdapter target)
			{
				_target = target;
			}

			static Vector3 ToWorld(Vector3 screen)
			{
				Camera camera = FieldCamera.HasInstance ? FieldCamera.Instance.Camera : Camera.main;
				if (camera == null)
				{
					return screen;
				}
				Vector3 world = camera.ScreenToWorldPoint(screen);
				world.z = 0f;
				return world;
			}

			public void OnPointerDown(int pointerId, Vector3 position)
			{
				_target.OnPointerDown(pointerId, ToWorld(position));
			}

			public void OnPointerMove(int pointerId, Vector3 position)
			{
				_target.OnPointerMove(pointerId, ToWorld(position));
			}

			public void OnPointerUp(int pointerId, Vector3 position)
			{
				_target.OnPointerUp(pointerId, ToWorld(position));
			}
		}

		void Awake()
		{
			main = this;
			IDeviceInputAdapter adapter = new WorldPointAdapter(new DeviceInputAdapter(this));
			if (Input.touchSupported)
			{
				_device = new TouchInput(adapter);
			}
			else
			{
				_device = new DesktopInput(adapter);
			}
			SetVisitor(DefaultHandlerVisitor.GetInstance());
		}

		void OnDestroy()
		{
			if (main == this)
			{
				main = null;
			}
		}

		void Update()
		{
			if (_locked || _device == null)
			{
				return;
			}
			_device.Handle();
		}

		public static void LockInput()
		{
			if (main != null)
			{
				main._locked = true;
			}
		}

		public static void UnlockInput()
		{
			if (main != null)
			{
				main._locked = false;
			}
		}

		public static void LockSwap()
		{
			if (main != null)
			{
				main._swapLocked = true;
			}
		}

		public static void UnlockSwap()
		{
			if (main != null)
			{
				main._swapLocked = false;
			}
		}

		public void SetVisitor(IHandlerVisitor visitor)
		{
			if (_visitor == visitor)
			{
				return;
			}
			if (_visitor != null)
			{
				_visitor.OnDeactivate();
			}
			_visitor = visitor;
			if (_visitor != null)
			{
				_visitor.OnActivate();
			}
		}

		public void OnPointerDown(IInputHandler handler)
		{
			if (_locked)
			{
				return;
			}
			Slot slot = handler as Slot;
			if (slot != null && OnPressStartSlot != null)
			{
				OnPressStartSlot(slot);
			}
			handler.OnPointerDown(_visitor);
		}

		public void OnPointerUp(IInputHandler handler)
		{
			if (_locked)
			{
				return;
			}
			Slot slot = handler as Slot;
			if (slot != null && OnPressEndSlot != null)
			{
				OnPressEndSlot(slot);
			}
			handler.OnPointerUp(_visitor);
		}

		public void OnPointerClick(IInputHandler handler)
		{
			if (_locked)
			{
				return;
			}
			if (_lastClickHandler == handler && Time.unscaledTime - _lastClickTime <= doubleClickTime)
			{
				_lastClickHandler = null;
				handler.OnPointerDoubleClick(_visitor);
				return;
			}
			_lastClickHandler = handler;
			_lastClickTime = Time.unscaledTime;
			handler.OnPointerClick(_visitor);
		}

		public void OnPointerMove(IInputHandler handler, Vector3 position)
		{
			if (_locked)
			{
				return;
			}
			handler.OnPointerMove(_visitor, position);
		}

		public void OnPointerSwap(IInputHandler handler, Side swapSide)
		{
			if (_locked || _swapLocked)
			{
				return;
			}
			_lastClickHandler = null;
			handler.OnPointerSwap(_visitor, swapSide);
		}
	}
}
