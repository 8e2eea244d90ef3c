/*
 * The part of a slot that holds a chip. SetChip moves a chip in (taking it out of the slot it
 * left, whose field cell becomes empty) and MatchAnaliz reports the line of same-id chips that
 * runs through this slot: the horizontal and vertical runs of 3 or more, or a 2x2 square, with
 * their extents, as a SessionAssistant.Solution; null when there is no match.
 */
using UnityEngine;

namespace Match3Engine
{
	public class SlotForChip : MonoBehaviour
	{
		public Chip chip;
		public Slot slot;

		static readonly int[,] squareOffsets = new int[4, 2]
		{
			{ 1, 1 },
			{ -1, 1 },
			{ 1, -1 },
			{ -1, -1 }
		};

		void Awake()
		{
			slot = GetComponent<Slot>();
		}

		public Chip GetChip()
		{
			return chip;
		}

		public void SetChip(Chip c)
		{
			if (slot == null)
			{
				slot = GetComponent<Slot>();
			}
			if (c == null)
			{
				chip = null;
				return;
			}
			if (chip == c)
			{
				c.parentSlot = this;
				return;
			}
			SlotForChip from = c.parentSlot;
			if (from != null && from != this && from.chip == c)
			{
				from.chip = null;
				if (from.slot != null && FieldAssistant.main != null && FieldAssistant.main.field != null)
				{
					FieldAssistant.main.field.chips[from.slot.x, from.slot.y] = -1;
				}
			}
			chip = c;
			c.parentSlot = this;
			if (c.transform.parent != transform)
			{
				c.transform.SetParent(transform, true);
			}
			if (slot != null && FieldAssistant.main != null && FieldAssistant.main.field != null)
			{
				FieldAssistant.main.field.chips[slot.x, slot.y] = c.id;
			}
		}

		Chip GetMatchChip(int x, int y, int id)
		{
			Slot s = FieldAssistant.main.GetSlot(x, y);
			if (s == null)
			{
				return null;
			}
			Chip c = s.GetChip();
			if (c == null || c.id != id || !c.IsMatcheble())
			{
				return null;
			}
			return c;
		}

		public SessionAssistant.Solution MatchAnaliz()
		{
			if (chip == null || slot == null || !chip.IsMatcheble())
			{
				return null;
			}
			if (chip.id < 0)
			{
				return null;
			}
			int id = chip.id;
			int x = slot.x;
			int y = slot.y;

			int posH = 0, negH = 0, posV = 0, negV = 0;
			while (GetMatchChip(x + posH + 1, y, id) != null) posH++;
			while (GetMatchChip(x - negH - 1, y, id) != null) negH++;
			while (GetMatchChip(x, y + posV + 1, id) != null) posV++;
			while (GetMatchChip(x, y - negV - 1, id) != null) negV++;

			SessionAssistant.Solution solution = new SessionAssistant.Solution();
			solution.id = id;
			solution.x = x;
			solution.y = y;
			solution.posH = posH;
			solution.negH = negH;
			solution.posV = posV;
			solution.negV = negV;
			int hCount = posH + negH + 1;
			int vCount = posV + negV + 1;
			solution.h = hCount >= 3;
			solution.v = vCount >= 3;

			if (!solution.h || !solution.v)
			{
				// 2x2 square: this chip, a neighbour on each axis and the one on the diagonal.
				for (int i = 0; i < squareOffsets.GetLength(0); i++)
				{
					int dx = squareOffsets[i, 0];
					int dy = squareOffsets[i, 1];
					if (GetMatchChip(x + dx, y, id) != null && GetMatchChip(x, y + dy, id) != null && GetMatchChip(x + dx, y + dy, id) != null)
					{
						solution.diagChipIdX = x + dx;
						solution.diagChipIdY = y + dy;
						solution.h = true;
						solution.v = true;
						break;
					}
				}
			}

			if (!solution.h && !solution.v)
			{
				return null;
			}

			int count = 1;
			if (solution.h)
			{
				count += posH + negH;
			}
			if (solution.v)
			{
				count += posV + negV;
			}
			if (solution.diagChipIdX > -1)
			{
				count++;
			}
			solution.count = count;
			solution.potencial = count;
			return solution;
		}
	}
}
