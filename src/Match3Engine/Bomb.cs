/*
 * A bomb chip. Its radius says how far it blows (see Constants.GetExplosionMap) and its energy
 * how much it fills the level's energy bottle. When the chip is destroyed (matched in a line, hit
 * by another blast, or double-tapped) the bomb runs its explosion, by default the map of its
 * radius, which explodes every slot in reach; two bombs swapped together get a mixed explosion
 * through SetExplosion. A bomb does not go off in the board event it was made in.
 */
using System.Collections;
using Core.InputModule.Handlers;
using Match3Engine.Explosions;
using UnityEngine;

namespace Match3Engine
{
	public class Bomb : ChipBehaviour
	{
		/// <summary>
		/// The explosion map of each radius, as the bot reads it.
		/// </summary>
		public static readonly int[][,] explosionMap = BuildMaps();

		/// <summary>
		/// Set by the tutorial while a double tap must not fire a bomb.
		/// </summary>
		public static bool LockDoubleTapForBomb;

		public int Radius;
		public int Energy = 1;

		private Chip chip;
		private IExplosion _explosion;
		private int birth;
		private bool _matching;

		bool matching
		{
			get { return _matching; }
			set
			{
				if (value == _matching)
				{
					return;
				}
				_matching = value;
				chip.matching = _matching;
				if (_matching)
				{
					SessionAssistant.main.matching++;
				}
				else
				{
					SessionAssistant.main.matching--;
				}
			}
		}

		static int[][,] BuildMaps()
		{
			int[][,] maps = new int[Constants.MaxBombRadius + 1][,];
			for (int i = 0; i < maps.Length; i++)
			{
				maps[i] = Constants.GetExplosionMap(i);
			}
			return maps;
		}

		void Awake()
		{
			chip = GetComponent<Chip>();
			chip.powerup = Chip.PowerupType.Bomb;
			chip.chipType = "Bomb";
			chip.lockReplace = true;
			birth = SessionAssistant.EventCount;
			FieldAssistant.main.CacheItem(this);
		}

		void OnDestroy()
		{
			if (chip != null)
			{
				matching = false;
			}
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public override Chip GetChip()
		{
			return chip;
		}

		public void SetExplosion(IExplosion explosion)
		{
			_explosion = explosion;
		}

		public void OnPointerClick(IHandlerVisitor visitor)
		{
			visitor.OnBombClick(this);
		}

		public void OnPointerDoubleClick(IHandlerVisitor visitor)
		{
			if (LockDoubleTapForBomb)
			{
				return;
			}
			visitor.OnBombDoubleClick(this);
		}

		IEnumerator DestroyChipFunction()
		{
			if (chip.lockDestroy || birth == SessionAssistant.EventCount)
			{
				chip.destroing = false;
				yield break;
			}
			if (chip.parentSlot == null || chip.parentSlot.slot == null)
			{
				chip.destroing = false;
				yield break;
			}
			matching = true;
			IExplosion explosion = _explosion;
			if (explosion == null)
			{
				explosion = new MapExplosion(Constants.GetExplosionMap(Radius), Constants.GetImpulseMap(Radius));
			}
			int effectIndex = Mathf.Clamp(Radius, 0, Constants.BombCrushEffects.Length - 1);
			GameObject effect = ContentAssistant.main.GetItem(Constants.BombCrushEffects[effectIndex], transform.position);
			ParticleEffectBase particle = effect.GetComponent<ParticleEffectBase>();
			if (particle != null)
			{
				particle.KillObject();
			}
			AudioAssistant.Shot(Constants.BombCrushSounds[Mathf.Clamp(Radius, 0, Constants.BombCrushSounds.Length - 1)]);
			yield return StartCoroutine(explosion.Do(this));
			chip.ParentRemove();
			matching = false;
			Destroy(gameObject);
		}
	}
}
