/*
 * A birth point on top of a column. Whenever its slot stands empty and gravity may run, it makes
 * a new chip from the level's chip set (the level's fruits and the extra items the mini logics
 * add: acorns, jam, fireworks), places it just above the slot and lets it fall in.
 * OnChipGenerated tells the mini logics about every chip it makes.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
	public class SlotGenerator : MonoBehaviour
	{
		public event Action<Chip, SlotGenerator> OnChipGenerated;

		public Slot slot;
		private SlotForChip _slotForChip;

		void Awake()
		{
			slot = GetComponent<Slot>();
			_slotForChip = GetComponent<SlotForChip>();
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
			Generate();
		}

		/// <summary>
		/// Makes a chip if the slot is empty and takes chips. Returns the new chip or null.
		/// </summary>
		public Chip Generate()
		{
			if (slot == null)
			{
				Awake();
			}
			if (_slotForChip == null || _slotForChip.chip != null || !SlotGravity.CanTake(slot))
			{
				return null;
			}
			int id = ChipSet.GetRandomChipId();
			Vector3 bornPosition = slot.transform.position + Vector3.up * FieldAssistant.main.slotOffset;
			Chip chip = FieldAssistant.main.GetNewChipById(id, slot.x, slot.y, bornPosition);
			if (chip == null)
			{
				return null;
			}
			chip.StartFall();
			if (OnChipGenerated != null)
			{
				OnChipGenerated(chip, this);
			}
			return chip;
		}
	}
}
