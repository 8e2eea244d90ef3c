/*
 * The flight of one rocket head: it turns toward its target slot and flies there along the
 * rocket's flying curve, changing skin as it closes in; on arrival it blasts the slot (the
 * slot's rocket hit), frees the slot for other rockets and counts itself down.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public partial class SwapRocket
	{
		private IEnumerator MoveTo(Transform rocket, Slot slot)
		{
			Vector3 start = rocket.position;
			Vector3 target = slot.transform.position;
			float totalDistance = Mathf.Max(Vector3.Distance(start, target), 0.0001f);
			float duration = totalDistance / Mathf.Max(speed, 0.01f);

			string shot = totalDistance <= ShortDistance ? ShortDistanceAnimation
				: (totalDistance <= MiddleDistance ? MiddleDistanceAnimation : LongDistanceAnimation);
			Animation headAnimation = rocket.GetComponent<Animation>();
			if (headAnimation != null)
			{
				headAnimation.Play(shot);
			}

			StartCoroutine(LookRocketHeadAtTarget(rocket, slot));
			RocketHeadAgent agent = rocket.GetComponent<RocketHeadAgent>();
			if (agent != null)
			{
				StartCoroutine(SetStateEffects(agent, rocket, target, totalDistance));
			}

			float time = 0f;
			while (time < duration && rocket != null)
			{
				time += Time.deltaTime;
				float t = Mathf.Clamp01(time / duration);
				float curved = flyingCurve != null && flyingCurve.length > 0 ? flyingCurve.Evaluate(t) : t;
				rocket.position = Vector3.LerpUnclamped(start, target, curved);
				yield return null;
			}
			if (rocket != null)
			{
				rocket.position = target;
			}

			slot.waitRocket = false;
			slot.ProcessExplodeRocket(true, true, true);
			--_countRocketComplict;
			if (rocket != null)
			{
				Destroy(rocket.gameObject);
			}
		}
	}
}
