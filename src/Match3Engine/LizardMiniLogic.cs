/*
 * Runs the lizard mechanic. Whenever the session's move count drops, every lizard climbs one slot,
 * new lizards hatch from holes, and a lizard left with no board above it fails the level.
 * Initialize reads the lizard settings, caches the lizard list, and starts MainRoutine only when
 * lizard holes exist. MainRoutine polls SessionAssistant.MovesCount each frame. While the
 * SwapTwoItems and SwapOneItem coroutines run, it locks input and holds the session's animate and
 * matching counters, waiting on _movingCounter until they finish. MoveLizardsDown pushes lizards
 * back down and clears the failed state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Match3Engine
{
	public class LizardMiniLogic : LevelMiniLogic
	{
		private int _maxOnField;
		private int _total;
		/// <summary>
		/// Counts lizards already on the board at Initialize plus each one hatched since; it is
		/// compared against _total.
		/// </summary>
		private int _bornCount;
		private int _prevMovesCount;

		private List<MonoBehaviour> _cachedLizardHoleList;
		private List<MonoBehaviour> _cachedLizardList;

		public int NeedCollectCount
		{
			get{ return _total; }
		}

		private int _movingCounter = 0;
		private float swapDuration = 0.2f;

		public override void Initialize(Match3Level.FieldData fd)
		{
			base.Initialize(fd);

			// Set from the start, so this mechanic never holds back level completion; only
			// ResetAll clears it.
			_complete = true;

			_maxOnField = fd.lizardSettings.maxOnField;
			_total = fd.lizardSettings.lizardLevelTarget;
			_prevMovesCount = SessionAssistant.MovesCount;

			_cachedLizardList = FieldAssistant.main.ForceCachedItemsList(typeof(Lizard));
			// Lizards placed in the layout count toward the target. For example, 2 placed with a
			// target of 5 leaves at most 3 to hatch.
			_bornCount = _cachedLizardList.Count;

			if ( FieldAssistant.main.HasCachedItems(typeof(LizardHole)) )
			{
				_cachedLizardHoleList = FieldAssistant.main.GetCachedItems(typeof(LizardHole));
				StartCoroutine( MainRoutine() );
			}

            _movingCounter = 0;
		}

		public override void ResetAll()
		{
			base.ResetAll();

			_maxOnField = 0;
			_total = 0;
			_bornCount = 0;
			_prevMovesCount = 0;
		}

		protected override IEnumerator MainRoutine()
		{
			if(_cachedLizardHoleList == null)
				yield break;

			while (true)
			{
				if( !_failed && 0 < SessionAssistant.MovesCount)
				{
					// A rise in MovesCount only updates the stored value; only a drop triggers a
					// lizard step.
					if (SessionAssistant.MovesCount > _prevMovesCount)
					{
						_prevMovesCount = SessionAssistant.MovesCount;
					}
					else if (SessionAssistant.MovesCount < _prevMovesCount)
					{
						ControlAssistant.LockInput();

						_prevMovesCount = SessionAssistant.MovesCount;

						yield return Utils.WaitFor(SessionAssistant.main.CanIWait, .15f);

						// These increments keep the session treating the board as busy during the
						// step. They must stay paired with the decrements below, or the session
						// stays blocked.
						SessionAssistant.main.animate++;
						SessionAssistant.main.matching++;

						// This waits until no lizard is mid-move, outside a slot or being
						// destroyed, so the slot lookups below see settled positions.
						yield return new WaitWhile(HasMovingLizards);

						bool blockedLizard = false;

						foreach (Lizard lizard in _cachedLizardList)
						{
							if (lizard.GetChip().IsDestroing || lizard.GetChip().parentSlot == null)
							{
								continue;
							}

							Slot ls = lizard.GetChip().parentSlot.slot;
							Slot slotUp = ls.topSlot;

							if (slotUp)
							{
								if (!SessionAssistant.IsSlotLocked(slotUp))
								{
									Chip chipUp = slotUp.GetChip();
									// A lizard swaps with a live, non-empty chip above it, but
									// never with another lizard, which leaves it in place. If
									// there is no such chip, it moves into the slot alone.
									if (chipUp && !chipUp.IsDestroing && chipUp.chipType != "Empty")
									{
										if (chipUp.GetComponent<Lizard>() == null)
										{
											StartCoroutine(SwapTwoItems(lizard, chipUp));
										}
									}
									else
									{
										StartCoroutine(SwapOneItem(lizard, slotUp));
									}
								}
							}
							else
							{
								// This lizard has no slot above it. The escape check runs only
								// after input is unlocked and the session is idle again.
								blockedLizard = true;
							}
						}

						// Each swap coroutine decrements _movingCounter when it finishes, so this
						// waits for all the climbs to end before hatching.
						yield return new WaitUntil(() => 0 >= this._movingCounter);

						if (_bornCount < _total)
						{
							if (_cachedLizardList.Count < _maxOnField)
							{
								// For example, with a maximum of 3 on the field, 1 on the board, a
								// target of 5 and 4 already hatched, min(2, 1) = 1 new lizard
								// hatches.
								int needCount = Mathf.Min(_maxOnField - _cachedLizardList.Count, _total - _bornCount);
								AddLizardOnField(needCount);
							}
						}

						SessionAssistant.main.animate--;
						SessionAssistant.main.matching--;

						ControlAssistant.UnlockInput();

						if (blockedLizard)
						{
							yield return new WaitWhile(() => !SessionAssistant.main.CanIWait());

							if (HasCanRunAwayLizards())
							{
								ForceFailLevel();
							}
						}
					}

					yield return null;
				}
				else
				{
					yield return null;
				}
			}
		}

		private bool HasCanRunAwayLizards()
		{
			foreach (Lizard lizard in _cachedLizardList)
			{
				if (lizard.GetChip().IsDestroing)
				{
					continue;
				}
				if (lizard.GetChip().parentSlot == null)
				{
					continue;
				}

				Slot ls = lizard.GetChip().parentSlot.slot;
				// This uses the slot at y + 1 rather than topSlot. A lizard escapes only when no
				// slot exists anywhere above it in its column. For example, a lizard at y = 3 with
				// no slot at 4 but a slot at 6 does not escape. When y + 2 exceeds the field
				// height, there is no room left, so it escapes.
				Slot slotUp = FieldAssistant.main.GetSlot(ls.x, ls.y + 1);

				if (!slotUp)
				{
                    if (ls.y + 2 <= FieldAssistant.height)
                    {
                        // проверим что выше нас ничего нет
                        bool hasAbove = false;

                        for (int yy = ls.y + 2; yy <= FieldAssistant.height; yy++)
                        {
                            if (FieldAssistant.main.GetSlot(ls.x, yy))
                            {
                                hasAbove = true;
                                break;
                            }
                        }

                        if (!hasAbove)
                        {
                            return true;
                        }
                    }
                    else
					    return true;
				}
			}

			return false;
		}

		private void ForceFailLevel()
		{
			// This guard opens the window only once until MoveLizardsDown clears _failed.
			if (_failed)
				return;

			_failed = true;

			StartCoroutine( ForceFailLevelRoutine() );
		}

		private IEnumerator ForceFailLevelRoutine()
		{
			SessionAssistant.main.PauseSession();
			yield return new WaitForSeconds( 0.5f );
			UILizardRunAwayWindow window = UIMainController.Instance.GetWindow<UILizardRunAwayWindow>("LizardRunAway");
            // This requires the session logic to be a CollectLevelLogic.
            window.SetData((SessionAssistant.logic as CollectLevelLogic).GetMainTaskList());
			window.OpenWindow();
		}

		public void MoveLizardsDown(int steps)
		{
			_failed = false;
			foreach (Lizard lizard in _cachedLizardList)
			{
				if (lizard.GetChip().IsDestroing)
					continue;
				
				Slot slot = null;
				Chip next = null;

				bool stopCheck = false;

				Slot current = lizard.GetChip().parentSlot.slot;

				// Checks slots one row at a time below the lizard's starting slot, up to steps
				// rows. It stops at the first missing or locked slot. It moves only while
				// ControlAssistant.main._locked is set, swapping with a chip or moving into an
				// empty slot, with no animation.
				for (int i = 1; i <= steps && !stopCheck; ++i)
				{
					slot = FieldAssistant.main.GetSlot(current.x, current.y-i);
					if (slot != null && ControlAssistant.main._locked && !SessionAssistant.IsSlotLocked(slot, true))
					{
						next = slot.GetChip();

						if (next != null)
						{
							if (ControlAssistant.main._locked)
							{
								Swap(lizard, next);
							}
							else
							{
								stopCheck = true;
							}
						}
						else
						{
							Swap(lizard, slot);
						}
					}
					else
					{
						stopCheck = true;
					}
				}
			}
		}

		private bool HasMovingLizards()
		{
			foreach (Lizard lizard in _cachedLizardList)
			{
				if (lizard.GetChip().move || lizard.GetChip().parentSlot == null || lizard.GetChip().IsDestroing)
				{
					return true;
				}
			}
			return false;
		}

		private void AddLizardOnField(int count)
		{
			List<MonoBehaviour> cachedHoles = FieldAssistant.main.GetCachedItems(typeof(LizardHole));
			List<MonoBehaviour> usedHoles = new List<MonoBehaviour>();
			// Holes are picked at random without repeats, and the method returns once every hole
			// has been tried. A hole whose chip is a lizard, locked, or not replaceable is skipped
			// but still counts as used. So fewer than count lizards may hatch, and _bornCount
			// grows only for lizards actually created.
			MonoBehaviour currentHole = cachedHoles[Random.Range(0, cachedHoles.Count)];

			for (int i = 0; i < count; i++)
			{
				if (usedHoles.Count >= cachedHoles.Count)
				{
					return;
				}

				while (usedHoles.Contains(currentHole))
				{
					currentHole = cachedHoles[Random.Range(0, cachedHoles.Count)];
				}
				usedHoles.Add(currentHole);

				LizardHole hole = currentHole as LizardHole;

				if (hole.GetChip())
				{
					if (hole.GetChip().GetComponent<Lizard>() ||
					    hole.GetChip().lockReplace ||
					    !SessionAssistant.logic.CanReplaceItem(hole.GetChip().id))
					{
						continue;
					}
					hole.GetChip().HideChip();
				}

				Chip newLizard = FieldAssistant.main.GetNewLizard(
					hole.slot.x,
					hole.slot.y,
					hole.slot.transform.position,
					hole.color != -1 ? hole.color : ChipSet.GetRandomSimpleChipId() // default simple color
				);

				if (newLizard != null)
				{
					_bornCount++;
				}
			}
		}

		IEnumerator SwapTwoItems(Lizard l, Chip b)
		{
			Chip a = l.GetChip();
			if (!a || !b) yield break;

			if (a.parentSlot.slot.locked || b.parentSlot.slot.locked) yield break;

			SlotForChip slotA = a.parentSlot;
			SlotForChip slotB = b.parentSlot;
			if (!slotA || !slotB) yield break;

			// The counter is raised only after the early exits, so an aborted swap can never leave
			// MainRoutine waiting forever.
			_movingCounter++;

			Vector3 posA = slotA.transform.position;
			Vector3 posB = slotB.transform.position;

			// Both slots are marked as waiting during the animation and are cleared just before
			// the chips are reassigned crosswise.
			slotA.slot.waitChip = true;
			slotB.slot.waitChip = true;

			l.PlayAnim();

			float progress = 0.0f;
			while(progress < swapDuration)
			{
				if (a != null) a.transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
				if (b != null) b.transform.position = Vector3.Lerp(posB, posA, progress / swapDuration);
				progress += Time.deltaTime;
				yield return null;
			}

			if (a != null) 
			{
				a.transform.position = posB;
				a.movementID = SessionAssistant.main.GetMovementID();
				l.StopAnim();
			}

			if (b != null) 
			{
				b.transform.position = posA;
				b.movementID = SessionAssistant.main.GetMovementID();
			}

			slotA.slot.waitChip = false;
			slotB.slot.waitChip = false;

			slotB.SetChip(a);
			slotA.SetChip(b);

			_movingCounter--;

			// One event is counted per finished move; BerriesBush compares this counter to take
			// only one hit per event.
			SessionAssistant.EventCount = SessionAssistant.EventCount + 1;
		}

		IEnumerator SwapOneItem(Lizard l, Slot sb, bool hideChip = false)
		{
			Chip a = l.GetChip();
			if (!a || !sb) yield break;

			if (a.parentSlot.slot.locked || SessionAssistant.IsSlotLocked(sb)) yield break;

			sb.waitChip = true;
			// Unlike SwapTwoItems, this marks only the target slot as waiting, since the lizard
			// leaves its own slot empty.
			_movingCounter++;

			SlotForChip slotA = a.parentSlot;
			SlotForChip slotB = sb.GetComponent<SlotForChip>();

            if (!slotA)
                Debug.Log("[LizardML.SwapOneItem] Chip not in slot!", a);

            Vector3 posA = slotA.transform.position;
            Vector3 posB = sb.transform.position;

            l.PlayAnim();

			float progress = 0.0f;
			while(progress < swapDuration)
			{
				if( a == null)
					break;

				a.transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
				progress += Time.deltaTime;
				yield return null;
			}

			if (a != null) 
			{
				a.transform.position = posB;
				a.movementID = SessionAssistant.main.GetMovementID();
			}

			sb.waitChip = false;
			
			slotB.SetChip(a);

			l.StopAnim();

			_movingCounter--;
			
			SessionAssistant.EventCount = SessionAssistant.EventCount + 1;
        }

		/// <summary>
		/// This instant version, used by MoveLizardsDown, places the chip with no animation and
		/// leaves _movingCounter untouched.
		/// </summary>
		private void Swap(Lizard item, Slot targetSlot)
		{
			Chip chip = item.GetChip();

			Slot slot = chip.parentSlot.slot;

			slot.waitChip = true;
			targetSlot.waitChip = true;

			chip.transform.position = targetSlot.transform.position;
			chip.movementID = SessionAssistant.main.GetMovementID();

			targetSlot.SetChip(chip);			

			slot.waitChip = false;
			targetSlot.waitChip = false;
		}

		private void Swap(Lizard item, Chip target)
		{
			Chip a = item.GetChip();
			Chip b = target;

			Slot sa = a.parentSlot.slot;
			Slot sb = b.parentSlot.slot;

			sa.waitChip = true;
			sb.waitChip = true;
			
			a.transform.position = sb.transform.position;
			b.transform.position = sa.transform.position;

			a.movementID = SessionAssistant.main.GetMovementID();
			b.movementID = SessionAssistant.main.GetMovementID();

			sa.SetChip(b);
			sb.SetChip(a);

			sa.waitChip = false;
			sb.waitChip = false;
		}
	}
}
