/*
 * Shapes the tutorial highlight from maskProperties. SetProperties lays those settings onto
 * innerImage's RectTransform and reads its world corners. It converts them into outImage's space
 * and hands them to outImageMesh, which bends its hollow sliced mesh to that box. UpdateImage then
 * marks the mesh dirty and gives outImage the rectangle between corners 0 and 2. While enabled,
 * every vertex change on innerImage reruns UpdateImage through the registered callback.
 */
using Match3Engine.NewFUE;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewFUE
{
	[System.Serializable]
	public class UIFUEMaskController : MonoBehaviour
	{
		public Image innerImage;
		public CutOutImage outImage;
		public UIFueMesh outImageMesh;
		public FUEMaskProperties maskProperties;
		/// <summary>
		/// Anchored position of the UIMainController instance, captured in Start; if SetProperties
		/// runs before Start, a zero offset is subtracted.
		/// </summary>
		Vector3 offset;

		private void OnEnable()
		{
			// Paired with the unregister in OnDisable so a disabled controller no longer reacts to
			// innerImage rebuilds.
			innerImage.RegisterDirtyVerticesCallback(UpdateImage);
		}

		private void OnDisable()
		{
			innerImage.UnregisterDirtyVerticesCallback(UpdateImage);
		}

		public void UpdateImage()
		{
			outImageMesh.UpdateImage();
			// Corners 0 and 2 are opposite corners both in GetWorldCorners order and in the
			// min/max order UIFueMesh.ModifyMesh writes back, so the Rect spans the whole box.
			outImage.SetTargetRect(new Rect(outImageMesh.corners[0], outImageMesh.corners[2] - outImageMesh.corners[0]));
		}

		public void SetProperties()
		{
			innerImage.sprite = maskProperties.sprite;
			innerImage.rectTransform.localScale = maskProperties.scale;
			innerImage.rectTransform.position = maskProperties.position;
			innerImage.rectTransform.pivot = maskProperties.pivot;
			if (maskProperties.flipXY)
			{
				RectTransformUtility.FlipLayoutAxes(innerImage.rectTransform, true, false);
			}
			// Set on every call, so turning flipXY off resets the rotation to zero.
			innerImage.rectTransform.eulerAngles = maskProperties.flipXY ? new Vector3(0f, 0f, 90f) : Vector3.zero;
			bool isSlice = maskProperties.slice != Vector4.zero;
			innerImage.type = isSlice ? Image.Type.Sliced : Image.Type.Simple;
			innerImage.rectTransform.sizeDelta = maskProperties.size;
			innerImage.preserveAspect = false;
			// A mirror flag negates that axis of the scale, e.g. scale (1, 2) with mirrorX gives
			// (-1, 2).
			innerImage.rectTransform.localScale = new Vector2(maskProperties.mirrorX ? -maskProperties.scale.x : maskProperties.scale.x, maskProperties.mirrorY ? -maskProperties.scale.y : maskProperties.scale.y);
			Vector3[] localCorners = new Vector3[4];
			innerImage.rectTransform.GetWorldCorners(localCorners);
			outImageMesh.corners = ConvertPoints(localCorners);
			UpdateImage();
		}

		Vector3 ConvertPoint(Vector3 point)
		{
			// Example: world point (110, 50, 0), offset (10, 0, 0) and lossyScale.x 2 give (50,
			// 25, 0); all axes are divided by the x scale.
			return (point - offset) / outImage.transform.lossyScale.x;
		}

		Vector3[] ConvertPoints(Vector3[] points)
		{
			// Overwrites the passed array in place and returns the same array.
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = ConvertPoint(points[i]);
			}
			return points;
		}

		private void Start()
		{
			offset = UIMainController.Instance.transform.GetComponent<RectTransform>().anchoredPosition;
		}
	}


}
