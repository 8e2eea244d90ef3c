/*
 * Draws an animated lightning line between two transforms. Each frame it rebuilds bend points
 * along local Y, offsets them sideways with a scrolling curve, rotates the object to face the end,
 * and fades alpha in from zero.
 */
using UnityEngine;

namespace Match3Engine
{
	public class SmoothLightning : MonoBehaviour
	{
		public Transform start;
		public Transform end;
		public int bend = 10;
		public float speed = 10;
		public float minLength = 2;
		public float fadeSpeed = 1;
		public float moveSpeed = 5;

		public Vector3[] bendPoint;
		public Color startColor;
		public Color endColor;

		public AnimationCurve lineCurve;
		public AnimationCurve factorCurve;

		public string sortingLayer;
		public int  sortingOrder;
		public bool setColors;

		private LineRenderer line;
		private float distance;
		private bool destroing;
		Vector3 a, b;

		void Awake()
		{
			line = GetComponent<LineRenderer>();
			// The point array is sized only here from bend, so a later change to bend does not
			// resize the line.
			bendPoint = new Vector3[bend];
			line.SetVertexCount(bend);
			line.SetPositions(bendPoint);
			startColor.a = 0;
			endColor.a = 0;
			line.SetColors(startColor, endColor);
			line.sortingLayerName = sortingLayer;
			line.sortingOrder = sortingOrder;
			// distance starts at 1 and eases toward the real length, so a new bolt grows into
			// place.
			distance = 1;
		}

		float angleZ;
		Vector3 direction;
		float shift;

		void Update()
		{
			if (end == null || !end.gameObject.activeSelf || start == null || !start.gameObject.activeSelf)
			{
				StartCoroutine("FadeOut");
			}



			// While destroing is set, a and b keep their last positions, so the bolt stays where
			// it was.
			if (!destroing)
			{
				a = start.position;
				b = end.position;
			}


			direction = b - a;
			distance = Mathf.Lerp(distance, direction.magnitude, Time.deltaTime * moveSpeed);
			// Atan2 gives the angle from the X axis, and subtracting 90 turns local Y, along which
			// the points lie, toward b.
			angleZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90;
			Vector3 newRotation = transform.localEulerAngles;
			newRotation.z = angleZ;


			transform.position = new Vector3(a.x, a.y, 100);
			transform.localEulerAngles = newRotation;

			// shift wraps into the range 0 to 1 and scrolls the curve at speed cycles per second.
			shift += Time.deltaTime * speed;

			if (shift > 1)
			{
				shift %= 1;
			}

			// Bolts shorter than minLength swing less to the side: a length of 1 with minLength 2
			// gives a factor of 0.5.
			float factor = Mathf.Clamp01(distance / minLength);

			for (int i = 0; i < bend; i++)
			{
				// index runs from 0 to (bend-1)/bend, so with bend 10 the last point sits at 0.9
				// of the distance.
				float index = (float)i / bend;
				float moveIndex = shift + index;
				moveIndex %= 1;
				bendPoint[i] = new Vector3(lineCurve.Evaluate(moveIndex) * factor * factorCurve.Evaluate(index), index * distance);
			}

			if (startColor.a < 1 && !destroing)
			{
				// Both alphas rise together at fadeSpeed per second, so a fadeSpeed of 1 reaches
				// full opacity in about one second.
				startColor.a = endColor.a += Time.deltaTime * fadeSpeed;
				line.SetColors(startColor, endColor);
			}

			line.SetPositions(bendPoint);
		}

		public void Fade()
		{
			Destroy(gameObject);
		}
	}
}
