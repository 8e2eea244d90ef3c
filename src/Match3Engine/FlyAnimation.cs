/*
 * Flies an object (a rocket head, a firework) to a target cell. The base flight is a straight
 * line at constant speed that scales the object to the given scale on arrival and then removes
 * it; FlyTo returns how long the caller should wait for it.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public class FlyAnimation : MonoBehaviour
	{
		public float speed = 10f;

		public virtual float FlyTo(Vector3 pos, Vector3 scale, float timeScale = 1)
		{
			float duration = Vector3.Distance(transform.position, pos) / Mathf.Max(0.01f, speed * timeScale);
			StartCoroutine(FlyRoutine(pos, scale, duration));
			return duration;
		}

		IEnumerator FlyRoutine(Vector3 pos, Vector3 scale, float duration)
		{
			Vector3 start = transform.position;
			Vector3 startScale = transform.localScale;
			float time = 0f;
			while (time < duration)
			{
				time += Time.deltaTime;
				float t = Mathf.Clamp01(time / duration);
				transform.position = Vector3.Lerp(start, pos, t);
				transform.localScale = Vector3.Lerp(startScale, scale, t);
				yield return null;
			}
			transform.position = pos;
			transform.localScale = scale;
			Destroy(gameObject);
		}
	}
}
