/*
 * A one-shot effect object, pooled like the board's pieces. KillObject lets it play and removes
 * it when its time is over.
 */
using UnityEngine;

namespace Match3Engine
{
	public class ParticleEffectBase : Pool.PoolObject
	{
		public float lifetime = 1.5f;

		public virtual void KillObject()
		{
			Destroy(gameObject, lifetime);
		}
	}
}
