/*
 * A particle effect of the board (crushes, clicks). Like every effect it removes itself once
 * played; a longer particle system keeps it alive to the end.
 */
using UnityEngine;

namespace Match3Engine
{
	public class ParticleEffect : ParticleEffectBase
	{
		public override void KillObject()
		{
			float time = lifetime;
			ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < systems.Length; i++)
			{
				time = Mathf.Max(time, systems[i].duration + systems[i].startLifetime);
			}
			Destroy(gameObject, time);
		}
	}
}
