/*
 * Gravity of one slot: an empty slot that takes part in gravity pulls down the chip of the slot
 * above it. When nothing can come from straight above (a wall, a hole, a block or a fixed chip
 * stops the column and no generator feeds it), it takes a chip from the upper-left or upper-right
 * slot whose own way down is closed, so chips slide around obstacles; a portal's exit takes its
 * chips only through the portal. Gravity runs only while the session allows it (no swap
 * animation, no matching in progress). Reshading recomputes which columns are fed, after a block
 * or a lock that stopped a column goes away.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public class SlotGravity : MonoBehaviour
	{
		private Slot _slot;
		private SlotForChip _slotForChip;

		private static int _shading;
		private int _fedShading = -1;
		private bool _fed;

		void Awake()
		{
			_slot = GetComponent<Slot>();
			_slotForChip = GetComponent<SlotForChip>();
		}

		/// <summary>
		/// Forgets the cached feeding of every slot: the next gravity step looks again at what
		/// stands above each slot.
		/// </summary>
		public static void Reshading()
		{
			_shading++;
		}

		void Update()
		{
			if (SessionAssistant.main == null || FieldAssistant.main == null || FieldAssistant.main.field == null)
			{
				return;
			}
			if (!SessionAssistant.main.CanIGravity())
			{
				return;
			}
			GravityStep();
		}

		/// <summary>
		/// Moves one chip into this slot if it is empty, can take one and waits for no carried chip
		/// (a transporter's). Returns true if a chip started to fall into it.
		/// </summary>
		public bool GravityStep()
		{
			if (_slot == null)
			{
				Awake();
			}
			if (!CanTake(_slot) || _slotForChip.chip != null || _slot.waitChip)
			{
				return false;
			}
			Slot top = _slot.topSlot;
			if (top != null && CanGive(top))
			{
				MoveChip(top.GetChip());
				return true;
			}
			if (top != null && IsFed(top) || IsPortalExit(_slot))
			{
				// Something will come from above (a falling chip or a generator) or through the
				// portal: wait for it.
				return false;
			}
			Slot[] sides = { _slot.topLeftSlot, _slot.topRightSlot };
			for (int i = 0; i < sides.Length; i++)
			{
				Slot side = sides[i];
				if (side == null || !CanGive(side))
				{
					continue;
				}
				Slot under = side.bottomSlot;
				if (under != null && CanTake(under) && under.GetChip() == null)
				{
					// Its own column takes it.
					continue;
				}
				MoveChip(side.GetChip());
				return true;
			}
			return false;
		}

		void MoveChip(Chip chip)
		{
			_slot.SetChip(chip);
			chip.StartFall();
		}

		/// <summary>
		/// True when the slot takes part in gravity: no block, no fixed item holds it.
		/// </summary>
		public static bool CanTake(Slot slot)
		{
			if (slot == null || !slot.gravity || slot.GetBlock() != null)
			{
				return false;
			}
			Field field = FieldAssistant.main.field;
			if (field.blocks[slot.x, slot.y] > 0 || field.lockchip[slot.x, slot.y] > 0 || field.honey[slot.x, slot.y] > 0)
			{
				return false;
			}
			return slot.GetComponent<SlotForChip>() != null;
		}

		/// <summary>
		/// True when the slot holds a chip that may fall out of it now.
		/// </summary>
		public static bool CanGive(Slot slot)
		{
			if (!CanTake(slot))
			{
				return false;
			}
			Chip chip = slot.GetChip();
			if (chip == null)
			{
				return false;
			}
			return !chip.lockGravity && !chip.destroing && !chip.matching && !chip.swapping && !chip.swappingAnim
				&& !chip.collapseToPowerup && !slot.waitChip;
		}

		/// <summary>
		/// True when chips can reach the slot from above: it holds a chip that will fall when it
		/// is free, or its column leads up to a generator through slots that let chips through.
		/// </summary>
		static bool IsFed(Slot slot)
		{
			Chip chip = slot.GetChip();
			if (chip != null && CanTake(slot))
			{
				return !chip.lockGravity;
			}
			if (slot.slotGravity != null)
			{
				return slot.slotGravity.IsColumnFed();
			}
			return ComputeColumnFed(slot, new HashSet<Slot>());
		}

		/// <summary>
		/// The column part of IsFed, kept until the next Reshading.
		/// </summary>
		public bool IsColumnFed()
		{
			if (_fedShading != _shading)
			{
				_fedShading = _shading;
				_fed = ComputeColumnFed(_slot, new HashSet<Slot>());
			}
			return _fed;
		}

		static bool ComputeColumnFed(Slot slot, HashSet<Slot> visited)
		{
			if (slot == null || visited.Contains(slot) || !CanTake(slot))
			{
				return false;
			}
			visited.Add(slot);
			if (slot.GetComponent<SlotGenerator>() != null)
			{
				return true;
			}
			if (IsPortalExit(slot))
			{
				return ComputeColumnFed(slot.GetPortal().Connected.slot, visited);
			}
			return ComputeColumnFed(slot.topSlot, visited);
		}

		/// <summary>
		/// True when the slot is a portal's exit: its chips come through the portal's entrance.
		/// </summary>
		static bool IsPortalExit(Slot slot)
		{
			Portal portal = slot.GetPortal();
			return portal != null && !portal.isInput && portal.Connected != null;
		}
	}
}
