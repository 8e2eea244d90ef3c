/*
 * Holds a level board as parallel width-by-height grids indexed [x, y], one per layer, and
 * generates its starting tiles. FirstChipGeneration marks cells without a slot or under a block as
 * -1 and snapshots the grid. It then fills each 0 cell through NewRandomChip, which stores ids one
 * higher so 0 can mean empty. NewRandomChip rerolls until no direct neighbour shares the tile's
 * sign. If any cell gives up, the grid is restored and the pass repeats, and at the end the shift
 * is undone.
 */
using UnityEngine;

namespace Match3Engine
{
	public class Field
	{
		public int width, height;
		public bool[,] slots;
		public int[,] chips;
		public int[,] blocks;
		public bool[,] wallsH;
		public bool[,] wallsV;
		public int[,] jellies;
		public int[,] gnomes;
		public int[,] lockchip;
		public int[,] collectors;
		public int[,] transporters;
		public int[,] portals;
		public int[,] honey;
		public bool[,] water;
		public bool[,] lizard;
		public bool[,] transporter;
		public FieldTarget target;

		public Field(int w, int h)
		{
			width = w;
			height = h;
			slots = new bool[w, h];
			chips = new int[w, h];
			blocks = new int[w, h];
			jellies = new int[w, h];
			wallsV = new bool[w, h];
			wallsH = new bool[w, h];
			gnomes = new int[w, h];
			lockchip = new int[w, h];
			collectors = new int[w, h];
			transporters = new int[w, h];
			honey = new int[w, h];
			portals = new int[w, h];
			water = new bool[w, h];
			lizard = new bool[w, h];
		}

		/// <summary>
		/// Resets one cell's layers; slots is left as is.
		/// </summary>
		public void ClearField(int w, int h)
		{
			chips[w, h] = 0;
			blocks[w, h] = 0;
			jellies[w, h] = 0;
			wallsV[w, h] = false;
			wallsH[w, h] = false;
			gnomes[w, h] = 0;
			lockchip[w, h] = 0;
			collectors[w, h] = 0;
			transporters[w, h] = 0;
			honey[w, h] = 0;
			portals[w, h] = 0;
			water[w, h] = false;
			lizard[w, h] = false;
		}

		public bool GetSlot(int x, int y)
		{
			// Out-of-range cells read as no slot, so edge lookups need no bounds checks.
			return x >= 0 && x < width && y >= 0 && y < height && slots[x, y];
		}

		public int GetChip(int x, int y)
		{
			if (x >= 0 && x < width && y >= 0 && y < height)
				return chips[x, y];
			// Out-of-range reads as -1, which never matches a sign in GetChacking, so edge cells
			// are judged only by their inner neighbours.
			return -1;
		}

		public bool GetWater(int x, int y)
		{
			return x >= 0 && x < width && y >= 0 && y < height && water[x, y];
		}

		public int GetTransporters(int x, int y)
		{
			if (x >= 0 && x < width && y >= 0 && y < height)
				return transporters[x, y];
			return 0;
		}

		public bool NewRandomChip(int x, int y, bool unmatching)
		{
			// Cells marked -1 get no chip.
			if (chips[x, y] == -1) return false;
			int chipId = ChipSet.GetRandomChipId();
			int sign = 0;
			// Ids above 99 are compared by ChipSet.GetIdSign; others by the id itself, shifted by
			// one like the stored value.
			if (chipId > 99)
				sign = ChipSet.GetIdSign(chipId) + 1;
			else
				sign = chipId + 1;
			chips[x, y] = chipId + 1;
			int counter = 0;
			if (unmatching)
			{
				// Only the four direct neighbours are checked. Example: the first roll gives id 2,
				// stored and signed as 3; a left neighbour holding 3 forces a reroll.
				while (GetChacking(sign, GetChip(x, y + 1)) || GetChacking(sign, GetChip(x + 1, y)) || GetChacking(sign, GetChip(x, y - 1)) || GetChacking(sign, GetChip(x - 1, y)))
				{
					chipId = ChipSet.GetRandomChipId();
					if (chipId > 99)
					{
						sign = ChipSet.GetIdSign(chipId) + 1;
						chips[x, y] = chipId + 1;
					}
					else
					{
						sign = chipId + 1;
						chips[x, y] = sign;
					}
					counter++;
					// After more than 60 rerolls this returns true, with the last roll left in
					// place; the caller then restarts the whole grid.
					if (counter > 60)
					{
						Debug.Log("<color=red>[Field.NewRandomChip] Prevent infinity loop!</color>");
						return true;
					}
				}
				return false;
			}
			return false;
		}

		private bool GetChacking(int id, int slotChipId)
		{
			if (slotChipId > 99)
			{
				// Stored values are shifted by one, so the raw id is recovered before its sign is
				// looked up.
				int sign = ChipSet.GetIdSign(slotChipId - 1) + 1;
				if (id == -1) return true;
				if (id == sign)
					return true;
				else
					return false;
			}
			else
			{
				if (id == slotChipId)
					return true;
				else
					return false;
			}
		}

		public void FirstChipGeneration()
		{
			bool flag = true;
			int counter = 0;
			int[,] tempChips = new int[width, height];

			// clear chips at locked slots
			for (int w = 0; w < width; w++)
			{
				for (int h = 0; h < height; h++)
				{
					if (!slots[w, h] || blocks[w, h] > 0)
						chips[w, h] = -1;
				}
			}
			// Snapshot after -1 marking, so each retry starts from the same board with every empty
			// cell at 0 again.
			for (int w = 0; w < width; w++)
				for (int h = 0; h < height; h++)
					tempChips[w, h] = chips[w, h];

			while (flag)
			{
				flag = false;
				bool shouldShuffle = false;
				for (int w = 0; w < width; w++)
				{
					for (int h = 0; h < height; h++)
					{
						if (chips[w, h] == 0)
						{
							if (NewRandomChip(w, h, true))
								shouldShuffle = true;
						}
					}
				}
				flag = shouldShuffle;
				if (flag)
				{
					// One failed cell discards the whole pass, because cells filled earlier
					// constrained it.
					for (int w = 0; w < width; w++)
						for (int h = 0; h < height; h++)
							chips[w, h] = tempChips[w, h];
				}
				counter++;
				// After 31 passes the last attempt is kept, failures and all.
				if (counter > 30)
				{
					Debug.Log("<color=red>[Field.FirstChipGeneration] Prevent infinity loop!</color>");
					break;
				}
			}

			for (int w = 0; w < width; w++)
				for (int h = 0; h < height; h++)
				{
					// Undoes the +1 shift on every positive cell, including ones already set
					// before generation; -1 cells stay -1.
					if (chips[w, h] > 0)
					{
						chips[w, h] = chips[w, h] - 1;
					}
				}
		}
	}

}
