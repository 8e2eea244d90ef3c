/*
 * Serializable base data for a FUE step: popup text key, shown and hidden popup positions, mask
 * settings, and a scale that matches one field slot to UI size. FUEMaskProperties carries mask
 * settings and can be copied; the copy rebuilds a bordered sprite when a slice is set.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public abstract class FUEBaseStepData {
		public string popupTextKey;
		public List<Vector2> popupShownPositions;
		public Vector2 popupHidePositions;
		public FUEMaskProperties maskProperties;

		private const float SLOT_SIZE = 135f;

		/// <summary>
		/// Measures on screen the distance from the origin to the point at slotOffset on each axis,
		/// converts it to canvas units by the canvas-to-screen width ratio, and divides by 135;
		/// e.g. 100 px on a 2160-wide screen with a 1080-wide canvas gives 50 / 135 ≈ 0.37.
		/// </summary>
		public virtual float GetScale() {
			Vector3 screenPoint = FieldCamera.WorldToScreenPoint(Vector3.one * FieldAssistant.main.slotOffset);
			Vector3 screenCenter = FieldCamera.WorldToScreenPoint(Vector3.zero);
			float distance = Vector3.Distance(screenPoint, screenCenter);

			Vector2 canvasSize = ((RectTransform)UIMainController.Instance.transform).sizeDelta;
			Vector2 scaleFactor = new Vector2(canvasSize.x / Screen.width, canvasSize.y / Screen.height);
			float ratio = scaleFactor.x;

			return (distance * ratio) / SLOT_SIZE;
		}
	}

	[Serializable]
	public class FUEMaskProperties {
		public bool isOn;

		public Sprite sprite;
		public Texture2D texture;

		[NonSerialized]
		public Vector2 position;
		public Vector2 size;
		public Vector4 slice;
		public Vector2 pivot;

		[NonSerialized]
		public Vector2 scale;

		public bool flipXY;
		public bool mirrorX;
		public bool mirrorY;
		
		public float opacity;

		public Vector2 additionalScale;

		public FUEMaskProperties() {}

		public FUEMaskProperties(FUEMaskProperties copied) {
			isOn = copied.isOn;
			texture = copied.texture;
			position = copied.position;
			size = copied.size;
			pivot = copied.pivot;
			scale = copied.scale;
			flipXY = copied.flipXY;
			mirrorX = copied.mirrorX;
			mirrorY = copied.mirrorY;
			opacity = copied.opacity;
			slice = copied.slice;
			sprite = copied.sprite;
			additionalScale = copied.additionalScale;
			// A non-zero slice creates a new sprite from the same texture with that border;
			// otherwise the sprite reference is shared.
			if (slice != Vector4.zero) {
				Sprite source = copied.sprite;
				sprite = Sprite.Create(source.texture, source.rect, source.pivot, source.pixelsPerUnit, 1, SpriteMeshType.FullRect, slice);
			} else {
				sprite = copied.sprite;
			}
		}
	}
}
