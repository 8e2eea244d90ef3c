/*
 * The rainbow's blast: lightning runs from the rainbow through every chip of the chosen colour,
 * nearest first, one jump after another (or all at once for an instant rainbow); each chip it
 * reaches explodes in its slot. Then the rainbow bursts and leaves the board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public partial class Rainbow
	{
		private IEnumerator ActivateForChipsRoutine()
		{
			matching = true;
			SetBoomEffectActive(true);
			AudioAssistant.Shot("RainbowCrush");

			_tempSlotList.Clear();
			foreach (Slot slot in FieldAssistant.main.allSlots)
			{
				Chip target = slot != null ? slot.GetChip() : null;
				if (target != null && target != chip && target.id == _actId && !target.destroing && target.powerup == Chip.PowerupType.None)
				{
					_tempSlotList.Add(slot.transform);
				}
			}

			// A chain from the rainbow through the targets, each jump to the nearest one left.
			_lightningPaths.Clear();
			List<Transform> left = new List<Transform>(_tempSlotList);
			Transform from = transform;
			while (left.Count > 0)
			{
				_tempDTData.Start = from;
				_tempDTData.End = null;
				_tempDTData.Distance = float.MaxValue;
				foreach (Transform candidate in left)
				{
					_tempDistance = Vector3.Distance(from.position, candidate.position);
					if (_tempDistance < _tempDTData.Distance)
					{
						_tempDTData.Distance = _tempDistance;
						_tempDTData.End = candidate;
					}
				}
				left.Remove(_tempDTData.End);
				_lightningPaths.Add(from, new List<Transform> { _tempDTData.End });
				from = _tempDTData.End;
			}

			if (_lightningPaths.Count > 0)
			{
				if (isInstantlyLightning)
				{
					_tempLightningPathsForInstantlyLightning.Clear();
					foreach (KeyValuePair<Transform, List<Transform>> path in _lightningPaths)
					{
						_tempLightningPathsForInstantlyLightning.Add(path.Key, path.Value);
					}
					ActivateRainbowInstantlyLightning(_tempLightningPathsForInstantlyLightning);
					yield return new WaitForSeconds(lightningDuration);
				}
				else
				{
					Dictionary<Transform, List<Transform>> paths = new Dictionary<Transform, List<Transform>>();
					paths.Add(transform, _lightningPaths[transform]);
					yield return StartCoroutine(ActivateRainbow(paths));
				}
			}

			foreach (Transform target in _tempSlotList)
			{
				Slot slot = target != null ? target.GetComponent<Slot>() : null;
				if (slot != null)
				{
					slot.ProcessExplode();
				}
			}

			yield return new WaitForSeconds(LightningBornDelay);
			foreach (SmoothLightningManager lightning in _lightningList)
			{
				if (lightning != null)
				{
					lightning.Fade();
				}
			}
			_lightningList.Clear();

			GameObject boom = ContentAssistant.main.GetItem("Rainbow_Boom", transform.position);
			ParticleEffectBase particle = boom.GetComponent<ParticleEffectBase>();
			if (particle != null)
			{
				particle.KillObject();
			}
			SetBoomEffectActive(false);
			SessionAssistant.logic.CollectEnergy(0, this);
			matching = false;
			chip.ParentRemove();
			Destroy(gameObject);
		}
	}
}
