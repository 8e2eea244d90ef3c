/*
 * The camera that shows the board. ShowField fits the whole field into the view (the field is
 * laid out around the origin) and marks it shown; HideField marks it hidden. The routines do the
 * same over a short transition, during which the field is neither shown nor usable.
 * WorldToScreenPoint and GetFieldScale let the UI place things over the board.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public class FieldCamera : MonoSingleton<FieldCamera>
	{
		public float transitionDuration = 0.3f;
		public float defaultSize = 5f;
		public float margin = 0.5f;

		private Camera _camera;

		public bool IsFieldShown { get; private set; }

		public Camera Camera
		{
			get
			{
				if (_camera == null)
				{
					_camera = GetComponent<Camera>();
					if (_camera == null)
					{
						_camera = gameObject.AddComponent<Camera>();
						_camera.orthographic = true;
						_camera.orthographicSize = defaultSize;
						transform.position = new Vector3(0f, 0f, -10f);
					}
				}
				return _camera;
			}
		}

		public static Vector3 WorldToScreenPoint(Vector3 position)
		{
			return Instance.Camera.WorldToScreenPoint(position);
		}

		/// <summary>
		/// How much the field is enlarged on screen compared to the default view.
		/// </summary>
		public static float GetFieldScale()
		{
			Camera camera = Instance.Camera;
			if (camera.orthographicSize <= 0f)
			{
				return 1f;
			}
			return Instance.defaultSize / camera.orthographicSize;
		}

		public void ShowField()
		{
			FitField();
			IsFieldShown = true;
		}

		public void HideField()
		{
			IsFieldShown = false;
		}

		public IEnumerator ShowFieldRoutine()
		{
			IsFieldShown = false;
			FitField();
			yield return new WaitForSeconds(transitionDuration);
			IsFieldShown = true;
		}

		public IEnumerator HideFieldRoutine()
		{
			IsFieldShown = false;
			yield return new WaitForSeconds(transitionDuration);
		}

		void FitField()
		{
			FieldAssistant field = FieldAssistant.main;
			if (field == null || field.field == null)
			{
				return;
			}
			Camera camera = Camera;
			float halfHeight = 0.5f * field.field.height * field.slotOffset + margin;
			float halfWidth = 0.5f * field.field.width * field.slotOffset + margin;
			float aspect = camera.aspect > 0f ? camera.aspect : 1f;
			camera.orthographicSize = Mathf.Max(defaultSize, halfHeight, halfWidth / aspect);
		}
	}
}
