/*
 * The plain destruction of a simple chip, when no task collects it: the destroy animation, the
 * crush effect of its colour and the crush sound; after a short moment the chip leaves its slot
 * (gravity may fill it) and the object goes when its animation is over.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public partial class SimpleChip
	{
		private IEnumerator DestroyChipNowRoutine()
		{
			matching = true;
			Animation animation = anim != null ? anim : GetComponent<Animation>();
			if (chip.animations != null && animation != null)
			{
				chip.animations.PlayDestroyAnimation(animation, false);
			}
			AudioAssistant.Shot("ChipCrush");
			if (chip.id >= 0 && chip.id < Constants.SimpleChipCrushNames.Length)
			{
				GameObject effect = ContentAssistant.main.GetItem(Constants.SimpleChipCrushNames[chip.id], transform.position);
				ParticleEffectBase particle = effect.GetComponent<ParticleEffectBase>();
				if (particle != null)
				{
					particle.KillObject();
				}
			}
			yield return new WaitForSeconds(0.1f);
			matching = false;
			chip.ParentRemove();
			if (animation != null)
			{
				yield return new WaitWhile(() => animation != null && animation.isPlaying);
			}
			Destroy(gameObject);
		}
	}
}
