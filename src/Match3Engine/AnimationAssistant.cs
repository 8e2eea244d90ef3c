/*
 * The board's moves and their animations. A swap exchanges two chips; if it makes no match (and
 * is not a powerup swap or a forced swap of the swap booster) the chips go back, otherwise it
 * costs a move and its lines are matched at once. Swapping two powerups mixes them, swapping a
 * rainbow fires it at the other chip's colour, a bomb swapped with another chip goes off where it lands (as the bot reckons it). The matches themselves are found by the session, which then asks here to collapse a
 * line of 4+ or an L/T shape into a bomb, or a square into a rocket. The rest are fly and shake
 * animations of collected items and blasts; each returns how long it takes. While an animation
 * that changes the board runs, the session's animate or matching counter is raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine
{
	public class AnimationAssistant : MonoBehaviour
	{
		public static AnimationAssistant main;

		public float swapDuration = 0.2f;
		public float collapseDuration = 0.2f;

		/// <summary>
		/// Set by the swap booster: the next swap is made even without a match.
		/// </summary>
		public bool forceSwap;
		public int forceSwapTransporter;

		/// <summary>
		/// Set by the tutorial: only the swaps it accepts are made.
		/// </summary>
		public Func<Chip, Chip, bool> SwapChecker;

		private AnimationSettings _animationSettings;

		public AnimationSettings AnimationSettings
		{
			get
			{
				if (_animationSettings == null)
				{
					_animationSettings = ResourceManager.GetAnimationSettings();
					if (_animationSettings == null)
					{
						_animationSettings = ScriptableObject.CreateInstance<AnimationSettings>();
					}
				}
				return _animationSettings;
			}
		}

		void Awake()
		{
			main = this;
		}

		#region Swap
		/// <summary>
		/// Swaps the chip with the chip on the given side of its slot.
		/// </summary>
		public void SwapChipTo(Chip chip, Side side)
		{
			if (chip == null || chip.parentSlot == null || chip.parentSlot.slot == null)
			{
				return;
			}
			Slot target = chip.parentSlot.slot[side];
			if (target == null || target.GetChip() == null)
			{
				return;
			}
			SwapTwoItem(chip, target.GetChip());
		}

		public void SwapTwoItem(Chip a, Chip b)
		{
			StartCoroutine(SwapTwoItemRoutine(a, b));
		}

		IEnumerator SwapTwoItemRoutine(Chip a, Chip b)
		{
			if (a == null || b == null || a.parentSlot == null || b.parentSlot == null)
			{
				yield break;
			}
			SessionAssistant session = SessionAssistant.main;
			if (!session.isPlaying)
			{
				yield break;
			}
			Slot slotA = a.parentSlot.slot;
			Slot slotB = b.parentSlot.slot;
			if (!a.SwapUnlocked() || !b.SwapUnlocked() || !slotA.SwapUnlocked() || !slotB.SwapUnlocked())
			{
				yield break;
			}
			if (a.shell != null || b.shell != null || a.destroing || b.destroing)
			{
				yield break;
			}
			if (SwapChecker != null && !SwapChecker(a, b))
			{
				yield break;
			}

			session.animate++;
			a.swapping = b.swapping = true;
			a.swappingAnim = b.swappingAnim = true;
			b.movementID = session.GetMovementID();
			a.movementID = session.GetMovementID();

			slotA.SetChip(b);
			slotB.SetChip(a);
			AudioAssistant.Shot("SwapSuccess");
			yield return StartCoroutine(MoveTogether(a, slotB.transform.position, b, slotA.transform.position, swapDuration));
			a.swapping = b.swapping = false;

			bool bothPowerups = a.powerup != Chip.PowerupType.None && b.powerup != Chip.PowerupType.None;
			bool mix = bothPowerups && BoostManager.CanMixPowerups(a, b);
			bool rainbow = !mix && (a.powerup == Chip.PowerupType.Rainbow || b.powerup == Chip.PowerupType.Rainbow);
			bool bomb = !mix && !rainbow && (a.powerup == Chip.PowerupType.Bomb || b.powerup == Chip.PowerupType.Bomb);
			bool matched = slotA.GetComponent<SlotForChip>().MatchAnaliz() != null
				|| slotB.GetComponent<SlotForChip>().MatchAnaliz() != null;

			if (!forceSwap && !mix && !rainbow && !bomb && !matched)
			{
				// No match: the chips go back and no move is spent.
				a.swapping = b.swapping = true;
				slotA.SetChip(a);
				slotB.SetChip(b);
				AudioAssistant.Shot("SwapFailed");
				yield return StartCoroutine(MoveTogether(a, slotA.transform.position, b, slotB.transform.position, swapDuration));
				a.swapping = b.swapping = false;
			}
			else
			{
				SessionAssistant.EventCount++;
				SessionAssistant.MovesCount--;
				if (mix)
				{
					BoostManager.MixPowerups(a, b);
				}
				else if (rainbow)
				{
					Chip r = a.powerup == Chip.PowerupType.Rainbow ? a : b;
					r.lockDestroy = false;
					r.DestroyChip();
				}
				else if (bomb)
				{
					(a.powerup == Chip.PowerupType.Bomb ? a : b).ActivatePowerup();
				}
				else
				{
					// The swap's own lines are matched at once, before anything that follows the
					// move (lizards, transporters) changes the board.
					foreach (Slot slot in new[] { slotA, slotB })
					{
						SessionAssistant.Solution solution = slot.GetComponent<SlotForChip>().MatchAnaliz();
						if (solution != null)
						{
							session.MatchSolution(solution);
						}
					}
				}
			}

			if (a != null)
			{
				a.swappingAnim = false;
			}
			if (b != null)
			{
				b.swappingAnim = false;
			}
			session.animate--;
		}

		IEnumerator MoveTogether(Chip a, Vector3 targetA, Chip b, Vector3 targetB, float duration)
		{
			Vector3 startA = a.transform.position;
			Vector3 startB = b.transform.position;
			float time = 0f;
			while (time < duration)
			{
				time += Time.deltaTime;
				float t = Mathf.SmoothStep(0f, 1f, Mathf.Clamp01(time / duration));
				if (a != null)
				{
					a.transform.position = Vector3.Lerp(startA, targetA, t);
				}
				if (b != null)
				{
					b.transform.position = Vector3.Lerp(startB, targetB, t);
				}
				if (time < duration)
				{
					yield return null;
				}
			}
			if (a != null)
			{
				a.transform.position = targetA;
			}
			if (b != null)
			{
				b.transform.position = targetB;
			}
		}

		/// <summary>
		/// Exchanges two chips in their slots at once; the shuffle moves them on screen afterwards.
		/// </summary>
		public void SwapTwoItemNowForShuffle(Chip a, Chip b)
		{
			if (a == null || b == null || a.parentSlot == null || b.parentSlot == null)
			{
				return;
			}
			Slot slotA = a.parentSlot.slot;
			Slot slotB = b.parentSlot.slot;
			slotA.SetChip(b);
			slotB.SetChip(a);
			a.shuffled = true;
			b.shuffled = true;
		}

		/// <summary>
		/// Moves a chip into an empty slot at once, for the shuffle.
		/// </summary>
		public void MoveItemNowForShuffle(Chip chip, SlotForChip target)
		{
			if (chip == null || target == null || target.slot == null)
			{
				return;
			}
			Slot from = chip.parentSlot != null ? chip.parentSlot.slot : null;
			target.slot.SetChip(chip);
			if (from != null && from.GetChip() == null)
			{
				from.SetChip(null);
			}
			chip.shuffled = true;
		}
		#endregion

		#region Powerups
		/// <summary>
		/// Collapses the marked chips of a match into slot (x, y) and puts there a bomb of the
		/// radius in the colour of the match; the other chips of the match are matched as usual.
		/// </summary>
		public void CollapseChipsToBomb(int radius, int x, int y, List<Chip> collapseList, List<Chip> matchList)
		{
			StartCoroutine(CollapseRoutine(false, radius, x, y, collapseList, matchList));
		}

		/// <summary>
		/// Like CollapseChipsToBomb, for a square: a rocket takes the bomb's place.
		/// </summary>
		public void CollapsChipsToCubeBomb(int x, int y, List<Chip> collapseList, List<Chip> matchList)
		{
			StartCoroutine(CollapseRoutine(true, 0, x, y, collapseList, matchList));
		}

		IEnumerator CollapseRoutine(bool cube, int radius, int x, int y, List<Chip> collapseList, List<Chip> matchList)
		{
			SessionAssistant session = SessionAssistant.main;
			session.matching++;
			Slot target = FieldAssistant.main.GetSlot(x, y);
			if (target == null)
			{
				session.matching--;
				yield break;
			}
			Vector3 targetPosition = target.transform.position;

			List<Chip> moving = new List<Chip>();
			foreach (Chip chip in collapseList)
			{
				if (chip != null && chip.collapseToPowerup && chip.parentSlot != null && chip.parentSlot.slot != target)
				{
					moving.Add(chip);
				}
			}
			float time = 0f;
			List<Vector3> starts = moving.ConvertAll(c => c.transform.position);
			while (time < collapseDuration)
			{
				time += Time.deltaTime;
				float t = Mathf.Clamp01(time / collapseDuration);
				for (int i = 0; i < moving.Count; i++)
				{
					if (moving[i] != null)
					{
						moving[i].transform.position = Vector3.Lerp(starts[i], targetPosition, t * t);
					}
				}
				yield return null;
			}

			foreach (Chip chip in matchList)
			{
				if (chip == null || chip.parentSlot == null || chip.parentSlot.slot == null || chip.parentSlot.slot == target)
				{
					continue;
				}
				chip.parentSlot.slot.ProcessMatch(true, true, true);
			}

			Chip old = target.GetChip();
			int id = old != null ? old.id : (matchList.Count > 0 && matchList[0] != null ? matchList[0].id : ChipSet.GetRandomSimpleChipId());
			if (cube)
			{
				if (old != null)
				{
					old.HideChip();
				}
				FieldAssistant.main.GetNewSwapRocket(x, y, targetPosition, id, 3);
			}
			else
			{
				FieldAssistant.main.AddPowerup(x, y, radius);
			}
			AudioAssistant.Shot("CreateBomb");
			GameObject effect = ContentAssistant.main.GetItem("Bomb_Appear", targetPosition);
			ParticleEffectBase particle = effect.GetComponent<ParticleEffectBase>();
			if (particle != null)
			{
				particle.KillObject();
			}
			session.matching--;
		}
		#endregion

		#region Effects
		/// <summary>
		/// Pushes the item away along the direction and back, harder when power is higher. Returns
		/// the delay after which the blast reaches it.
		/// </summary>
		public float AnimateImpulse(Transform item, Vector3 direction, float power, float duration)
		{
			float delay = duration * Mathf.Clamp01(1f / Mathf.Max(power, 0.01f));
			StartCoroutine(ImpulseRoutine(item, direction * Mathf.Min(power, 3f) * 0.05f, 0f, duration));
			return delay;
		}

		/// <summary>
		/// After the delay, pushes the item away along the direction and back.
		/// </summary>
		public void AnimateImpulseLoop(Transform item, Vector3 direction, float delay, float duration)
		{
			StartCoroutine(ImpulseRoutine(item, direction * 0.1f, delay, duration));
		}

		IEnumerator ImpulseRoutine(Transform item, Vector3 offset, float delay, float duration)
		{
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
			if (item == null)
			{
				yield break;
			}
			Chip chip = item.GetComponent<Chip>();
			float time = 0f;
			Vector3 applied = Vector3.zero;
			while (time < duration && item != null)
			{
				time += Time.deltaTime;
				float t = Mathf.Clamp01(time / Mathf.Max(duration, 0.0001f));
				Vector3 next = offset * Mathf.Sin(t * Mathf.PI);
				if (chip == null || !chip.move)
				{
					item.position += next - applied;
					applied = next;
				}
				yield return null;
			}
			if (item != null && (chip == null || !chip.move))
			{
				item.position -= applied;
			}
		}

		/// <summary>
		/// Flies an element to the target: after the delay a punch away from where it stands
		/// (punchDuration long, growing to upScale), then straight to the target at the given
		/// speed (the flight time scaled by durationScale), back to its own size on arrival.
		/// Returns the time the flight takes.
		/// </summary>
		public float CollectElemFlyTo(Transform item, Vector3 target, Vector3 punch, float delay, float punchDuration, float upScale, float durationScale, bool easeIn, float speed)
		{
			float flyTime = Vector3.Distance(item.position + punch, target) / Mathf.Max(speed, 0.01f) * Mathf.Max(durationScale, 0.01f);
			StartCoroutine(FlyRoutine(item, target, punch, delay, punchDuration, flyTime, 1f, upScale, 1f, null, null));
			return delay + punchDuration + flyTime;
		}

		/// <summary>
		/// Flies a collected chip to its task slot: a punch, a wait on its start animation, then
		/// the flight; onStart runs when the flight starts and onComplete when it arrives. Returns
		/// the time to arrival.
		/// </summary>
		public float CollectChipFlyTo(Transform item, Vector3 target, Vector3 punch, float upScale, float waitStart, float waitEnd,
			Action onStart, bool customEndScale, float endScaleFactor, Action onComplete)
		{
			float punchTime = 0.2f;
			float flyTime = Vector3.Distance(item.position + punch, target) / 8f;
			float endScale = customEndScale ? endScaleFactor : 1f;
			StartCoroutine(FlyRoutine(item, target, punch, waitStart, punchTime, flyTime, 1f, upScale, endScale, onStart, onComplete));
			return waitStart + punchTime + flyTime + waitEnd;
		}

		/// <summary>
		/// Flies a new rainbow from the energy bar to its slot, like CollectElemFlyTo. Returns the
		/// time the flight takes.
		/// </summary>
		public float NewRainbowFlyTo(Transform item, Vector3 target, Vector3 punch, float delay, float punchDuration, float upScale, float durationScale, float speed)
		{
			return CollectElemFlyTo(item, target, punch, delay, punchDuration, upScale, durationScale, true, speed);
		}

		/// <summary>
		/// Spins the new rainbow while it flies; the caller stops it on arrival.
		/// </summary>
		public IEnumerator NewRainbowFlyAnimation(Transform item)
		{
			while (item != null)
			{
				item.Rotate(0f, 0f, 360f * Time.deltaTime);
				yield return null;
			}
		}

		IEnumerator FlyRoutine(Transform item, Vector3 target, Vector3 punch, float delay, float punchTime, float flyTime,
			float startScale, float upScale, float endScale, Action onStart, Action onComplete)
		{
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
			if (item == null)
			{
				yield break;
			}
			Vector3 baseScale = item.localScale;
			Vector3 start = item.position;
			Vector3 punched = start + punch;
			float time = 0f;
			while (time < punchTime && item != null)
			{
				time += Time.deltaTime;
				float t = Mathf.Clamp01(time / punchTime);
				item.position = Vector3.Lerp(start, punched, t);
				item.localScale = baseScale * Mathf.Lerp(startScale <= 0.0001f ? 1f : startScale, upScale, t);
				yield return null;
			}
			if (onStart != null)
			{
				onStart();
			}
			time = 0f;
			while (time < flyTime && item != null)
			{
				time += Time.deltaTime;
				float t = Mathf.Clamp01(time / Mathf.Max(flyTime, 0.0001f));
				item.position = Vector3.Lerp(punched, target, t * t);
				item.localScale = baseScale * Mathf.Lerp(upScale, endScale, t);
				yield return null;
			}
			if (item != null)
			{
				item.position = target;
				item.localScale = baseScale * endScale;
			}
			if (onComplete != null)
			{
				onComplete();
			}
		}
		#endregion
	}
}
