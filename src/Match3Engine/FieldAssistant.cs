/*
 * Builds and keeps the board. CreateField turns the level's Field data (rows listed from the top)
 * into slots laid out around the origin (y grows upward), then the layers: water, walls,
 * transporters (each line, streamNum, linked in the order of its steps), grass, collectors,
 * flowerbeds, wells, portals, blocks, ground, chips (the starting colours are rolled by
 * Field.FirstChipGeneration, so the board starts without a match), hidden gnomes, honey, lizard
 * holes, ropes and ice. A cell names its block or fixed piece by its data: a colour bottle by its
 * bottleCapacity, a block of several cells by its width and height, a riddle box by its
 * riddleBoxSpawnCount, a coloured item by its coloredItemTargetColors, a lawnmower by its
 * lawnmowerDirection (a drill: the same with the Drill item), a berry bush by the Berry item, a
 * bottle by the Bottle item, stones and boxes by oldRock/rock and boxLevel; the item is the cell's
 * fruit, as the level creator writes it. Birth cells get a SlotGenerator; a level without
 * birth cells gets one on the top slot of every column. The Generate* steps are virtual: the
 * level creator builds the same field its own way.
 *
 * It also keeps the cache of the board's items by type (CacheItem / GetCachedItems) and makes
 * every new piece through ContentAssistant (GetNew*), placing it into its slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3Engine
{
	/// <summary>
	/// Single board builder and factory, reached through the static main. Its lists, slot
	/// dictionary and grid are filled by CreateField and emptied by RemoveField or
	/// RemoveFieldImmediate. A subclass can override Awake and every virtual Generate* step.
	/// </summary>
	public class FieldAssistant : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so the last instance to wake wins; a subclass that overrides Awake without
		/// calling base leaves it unset.
		/// </summary>
		public static FieldAssistant main;
		/// <summary>
		/// Copied from the Field in CreateField and shared across instances; ClearLists does not
		/// reset width or height, so they keep the last board's size after a removal.
		/// </summary>
		public static int width;
		public static int height;

		public Field field;
		public Match3Level.FieldData fieldData;
		/// <summary>
		/// World distance between neighbouring slot centres; GetSlotPosition scales every cell
		/// offset by it.
		/// </summary>
		public float slotOffset = 0.7f;
		/// <summary>
		/// Parent of all slots, walls and gnomes, while water, transporters and blocks hang under
		/// their slots. Destroying this one object removes the whole board.
		/// </summary>
		public GameObject slotFolder;

		/// <summary>
		/// Keyed by Vector2(x, y); GetSlot falls back to it when the grid has no entry.
		/// </summary>
		public Dictionary<Vector2, Slot> slots = new Dictionary<Vector2, Slot>();
		public List<Slot> allSlots = new List<Slot>();
		public List<SlotForChip> allSlotsForChip = new List<SlotForChip>();
		public List<SlotGenerator> allSlotGenerators = new List<SlotGenerator>();
		public List<Chip> allChips = new List<Chip>();
		public List<Ground> allGrounds = new List<Ground>();
		/// <summary>
		/// Filled only by GetNewHoney.
		/// </summary>
		public List<Honey> allOccupant = new List<Honey>();
		public List<Water> allWaters = new List<Water>();
		public List<Transporter> allTransporters = new List<Transporter>();

		/// <summary>
		/// Sized by GenerateSlots and reset to 0×0 by ClearLists; while it is empty, GetSlot
		/// answers only from the dictionary.
		/// </summary>
		private Slot[,] _grid = new Slot[0, 0];
		/// <summary>
		/// Keyed by each item's exact runtime type (GetType), so an item of a subclass is not
		/// listed under its base type.
		/// </summary>
		private readonly Dictionary<Type, List<MonoBehaviour>> _cachedItems = new Dictionary<Type, List<MonoBehaviour>>();

		protected virtual void Awake()
		{
			main = this;
		}

		#region Field
		/// <summary>
		/// The order is needed. The old board goes first, with DestroyImmediate, so none of it
		/// lingers into the new one. Slots come next because every later step finds slots through
		/// GetSlot. Walls read the field.slots flags that GenerateSlots writes. Flowerbeds and
		/// wells set a slot's block before GenerateBlocks, which skips slots that already have one.
		/// Blocks and ground put their pieces in before GenerateChips, which leaves any slot that
		/// already has a chip or block without one.
		/// </summary>
		public void CreateField(Field f, Match3Level.FieldData data)
		{
			RemoveFieldImmediate();
			field = f;
			fieldData = data;
			width = f.width;
			height = f.height;

			GenerateSlots();
			GenerateWater();
			GenerateWalls();
			GenerateTransporters();
			GenerateJelly();
			GenerateCollectors();
			GenerateFlowerbeds();
			GenerateWells();
			GeneratePortals();
			GenerateBlocks();
			GenerateGround();
			GenerateChips();
			GenerateGnomes();
			GenerateHoney();
			GenerateLizards();
			// Runs once, after every layer is in place.
			SlotGravity.Reshading();
		}

		/// <summary>
		/// Unity's Destroy takes effect at the end of the frame, so the old objects stay visible
		/// for that frame even though the lists are already empty.
		/// </summary>
		public void RemoveField()
		{
			if (slotFolder != null)
			{
				Destroy(slotFolder);
			}
			ClearLists();
		}

		/// <summary>
		/// The immediate variant CreateField uses, so the old objects are gone before new ones are
		/// created in the same frame.
		/// </summary>
		public void RemoveFieldImmediate()
		{
			if (slotFolder != null)
			{
				DestroyImmediate(slotFolder);
			}
			ClearLists();
		}

		/// <summary>
		/// Resets only the per-board collections. The item cache, field, fieldData, width and
		/// height are kept; cache lists lose destroyed entries later through the null filter in
		/// GetCachedItems.
		/// </summary>
		void ClearLists()
		{
			slotFolder = null;
			slots.Clear();
			allSlots.Clear();
			allSlotsForChip.Clear();
			allSlotGenerators.Clear();
			allChips.Clear();
			allGrounds.Clear();
			allOccupant.Clear();
			allWaters.Clear();
			allTransporters.Clear();
			_grid = new Slot[0, 0];
		}

		/// <summary>
		/// The level cell of board cell (x, y): level rows are listed from the top.
		/// </summary>
		protected Match3Level.CellData GetCell(int x, int y)
		{
			// Worked example: with height 9, board row y = 0 (the bottom) reads level row 8, and y
			// = 8 reads level row 0.
			return fieldData.GetCell(x, field.height - y - 1);
		}

		protected Vector3 GetSlotPosition(int x, int y)
		{
			// Centres the board on the origin. Worked example: with width 9 and slotOffset 0.7, x
			// = 0 lands at -2.8, x = 4 at 0 and x = 8 at 2.8; with width 8, x = 0 lands at -2.45.
			return new Vector3(-slotOffset * (0.5f * (field.width - 1) - x), -slotOffset * (0.5f * (field.height - 1) - y), 0f);
		}

		/// <summary>
		/// Creates a slot for every cell that exists or holds water, and marks the result in
		/// field.slots. Birth cells get a generator; only when no cell is a birth cell do the
		/// column tops get one.
		/// </summary>
		public virtual void GenerateSlots()
		{
			slotFolder = new GameObject("Slots");
			slotFolder.transform.SetParent(transform, false);
			_grid = new Slot[field.width, field.height];
			bool hasBirth = false;

			for (int x = 0; x < field.width; x++)
			{
				for (int y = 0; y < field.height; y++)
				{
					Match3Level.CellData cell = GetCell(x, y);
					// A cell that holds only water still gets a slot.
					field.slots[x, y] = cell.exists || cell.water;
					if (!field.slots[x, y])
					{
						continue;
					}
					Slot slot = ContentAssistant.main.GetItem<Slot>("Slot", GetSlotPosition(x, y));
					slot.name = "Slot_" + x + "x" + y;
					slot.transform.SetParent(slotFolder.transform, true);
					slot.x = x;
					slot.y = y;
					// Every slot starts falling; GetNewItem later turns this off under a coloured
					// item.
					slot.gravity = true;
					slots[new Vector2(x, y)] = slot;
					_grid[x, y] = slot;
					allSlots.Add(slot);
					SlotForChip sfc = slot.GetComponent<SlotForChip>();
					if (sfc != null)
					{
						allSlotsForChip.Add(sfc);
					}
					if (cell.birth)
					{
						hasBirth = true;
						AddGenerator(slot);
					}
				}
			}

			// For each column, scans from the top row down and puts a generator on the first
			// existing slot. Worked example: if the top two cells of a column are missing, the
			// generator goes on y = height - 3; a column with no slots gets none.
			if (!hasBirth)
			{
				for (int x = 0; x < field.width; x++)
				{
					for (int y = field.height - 1; y >= 0; y--)
					{
						if (_grid[x, y] != null)
						{
							AddGenerator(_grid[x, y]);
							break;
						}
					}
				}
			}

			// Runs only once every slot is in both the grid and the dictionary, so GetSlot already
			// answers for the whole board when any slot initializes.
			foreach (Slot slot in allSlots)
			{
				slot.Initialize();
			}
		}

		/// <summary>
		/// Reuses a SlotGenerator already on the prefab or adds one. Each slot gets at most one
		/// call here, since the birth branch and the column-top branch never both run.
		/// </summary>
		void AddGenerator(Slot slot)
		{
			SlotGenerator generator = slot.GetComponent<SlotGenerator>();
			if (generator == null)
			{
				generator = slot.gameObject.AddComponent<SlotGenerator>();
			}
			allSlotGenerators.Add(generator);
		}

		/// <summary>
		/// Works in three passes. The first writes a code into field.chips for each cell: -1 for no
		/// chip, 0 for a colour still to roll, or a fixed colour; specials are set aside. The
		/// second creates the chips, and the third adds ice and locks.
		/// </summary>
		public virtual void GenerateChips()
		{
			Dictionary<Slot, int> specials = new Dictionary<Slot, int>();
			for (int x = 0; x < field.width; x++)
			{
				for (int y = 0; y < field.height; y++)
				{
					Slot slot = GetSlot(x, y);
					if (slot == null)
					{
						field.chips[x, y] = -1;
						continue;
					}
					Match3Level.CellData cell = GetCell(x, y);
					// Skips slots that already have a chip (ground, riddle box, coloured item),
					// lizard holes, water with no transporter line (streamNum 0) and blocked
					// slots.
					if (slot.GetChip() != null || cell.lizardBirth || (cell.water && cell.streamNum == 0) || slot.GetBlock() != null)
					{
						field.chips[x, y] = -1;
					}
					else if (cell.fruit > 11)
					{
						// Fruit above 11 is a Constants.ChipType special. It is kept out of
						// field.chips as -1 and created by type in the second pass.
						field.chips[x, y] = -1;
						specials.Add(slot, cell.fruit);
					}
					else if (cell.fruit >= 0)
					{
						// Fixed colour, stored one higher like Field.NewRandomChip does.
						field.chips[x, y] = cell.fruit + 1;
					}
					else
					{
						// Zero leaves the colour to the roll that follows.
						field.chips[x, y] = 0;
					}
				}
			}

			// Runs on field.chips before any chip exists, so the second pass creates whatever
			// values it leaves.
			field.FirstChipGeneration();

			for (int x = 0; x < field.width; x++)
			{
				for (int y = 0; y < field.height; y++)
				{
					Slot slot = GetSlot(x, y);
					// Skips slots that gained a chip in an earlier step.
					if (slot == null || slot.GetChip() != null)
					{
						continue;
					}
					int special;
					if (specials.TryGetValue(slot, out special))
					{
						GetNewChipByType(special, x, y, slot.transform.position);
					}
					else if (field.chips[x, y] >= 0)
					{
						// The stored value is passed on unchanged as a chip-set id.
						GetNewChipById(field.chips[x, y], x, y, slot.transform.position);
					}
					else
					{
						// Any other negative code is brought back to -1, so field.chips uses that
						// one value for an empty cell.
						field.chips[x, y] = -1;
					}
				}
			}

			// Only slots that now hold a chip take ice (a shell whose power is the cell's ice
			// value) or a lock. GetNewLock itself returns null for a slot without a chip.
			for (int x = 0; x < field.width; x++)
			{
				for (int y = 0; y < field.height; y++)
				{
					Slot slot = GetSlot(x, y);
					if (slot == null || slot.GetChip() == null)
					{
						continue;
					}
					Match3Level.CellData cell = GetCell(x, y);
					if (cell.ice > 0)
					{
						Shell shell = ContentAssistant.main.GetItem<Shell>("Ice");
						shell.SetPower(cell.ice);
						slot.GetChip().SetShell(shell);
					}
					if (cell.locks > 0)
					{
						GetNewLock(x, y, slot.transform.position, cell.locks);
					}
				}
			}
		}

		/// <summary>
		/// Every water object is created and parented to its slot first; all of them are
		/// initialized only afterwards.
		/// </summary>
		public virtual void GenerateWater()
		{
			ForEachCell((slot, cell) =>
			{
				if (!cell.water)
				{
					return;
				}
				field.water[slot.x, slot.y] = true;
				Water water = ContentAssistant.main.GetItem<Water>("Water", slot.transform.position);
				water.name = "Water_" + slot.x + "x" + slot.y;
				water.transform.SetParent(slot.transform, true);
				water.slot = slot;
				allWaters.Add(water);
			});
			foreach (Water water in allWaters)
			{
				water.Initialize();
			}
		}

		/// <summary>
		/// A wall always lies between two in-grid cells. A borderUpper on the top row or a
		/// borderRight on the last column is dropped. wallsH[x, y] marks the wall above (x, y) and
		/// wallsV[x, y] the one to its right.
		/// </summary>
		public virtual void GenerateWalls()
		{
			for (int x = 0; x < field.width; x++)
			{
				for (int y = 0; y < field.height; y++)
				{
					if (!field.slots[x, y])
					{
						continue;
					}
					Match3Level.CellData cell = GetCell(x, y);
					if (cell.borderUpper && y + 1 < field.height)
					{
						field.wallsH[x, y] = true;
						AddWall(x, y, true);
					}
					if (cell.borderRight && x + 1 < field.width)
					{
						field.wallsV[x, y] = true;
						AddWall(x, y, false);
					}
				}
			}
		}

		/// <summary>
		/// Placed at the centre of its slot and parented to slotFolder, not to the slot; h tells
		/// which of the two edges it stands on.
		/// </summary>
		void AddWall(int x, int y, bool horizontal)
		{
			Wall wall = ContentAssistant.main.GetItem<Wall>("Wall", GetSlotPosition(x, y));
			wall.name = "Wall_" + (horizontal ? "H_" : "V_") + x + "x" + y;
			wall.transform.SetParent(slotFolder.transform, true);
			wall.h = horizontal;
			wall.x = x;
			wall.y = y;
			wall.Initialize();
		}

		/// <summary>
		/// Linking runs before any Initialize, so Next, Prev and Main are already set when each
		/// transporter starts.
		/// </summary>
		public virtual void GenerateTransporters()
		{
			ForEachCell((slot, cell) =>
			{
				if (cell.streamNum <= 0)
				{
					return;
				}
				field.transporters[slot.x, slot.y] = cell.streamNum;
				Transporter transporter = ContentAssistant.main.GetItem<Transporter>("Transporter", slot.transform.position);
				transporter.name = "Transporter_" + slot.x + "x" + slot.y;
				transporter.transform.SetParent(slot.transform, true);
				transporter.slot = slot;
				transporter.TransportId = cell.streamNum;
				slot.SetTransporter(transporter);
				allTransporters.Add(transporter);
			});
			LinkTransporters();
			foreach (Transporter transporter in allTransporters)
			{
				transporter.Initialize();
			}
		}

		/// <summary>
		/// Links the transporters of each line (streamNum) in the order of their steps
		/// (streamLen): each hands its chip on to the next one, the last back to the first, which
		/// is the line's main one that starts the turn after each move.
		/// </summary>
		void LinkTransporters()
		{
			foreach (IGrouping<int, Transporter> line in allTransporters.GroupBy(t => t.TransportId))
			{
				// OrderBy is stable, so steps with equal streamLenght keep the scan order: column
				// by column, bottom up.
				List<Transporter> steps = line.OrderBy(t => GetCell(t.slot.x, t.slot.y).streamLenght).ToList();
				for (int i = 0; i < steps.Count; i++)
				{
					// Worked example: with three steps, Next runs 0→1→2→0 and Prev of step 0 is
					// step 2. A line with one step points to itself both ways.
					steps[i].Next = steps[(i + 1) % steps.Count];
					steps[i].Prev = steps[(i + steps.Count - 1) % steps.Count];
					steps[i].Main = i == 0;
				}
			}
		}

		/// <summary>
		/// The cell's leaf value becomes both field.jellies and the jelly's level; zero or below
		/// means no jelly.
		/// </summary>
		public void GenerateJelly()
		{
			ForEachCell((slot, cell) =>
			{
				if (cell.leaf <= 0)
				{
					return;
				}
				field.jellies[slot.x, slot.y] = cell.leaf;
				Jelly jelly = ContentAssistant.main.GetItem<Jelly>("Jelly", slot.transform.position);
				jelly.name = "Jelly_" + slot.x + "x" + slot.y;
				jelly.transform.SetParent(slot.transform, true);
				jelly.slot = slot;
				jelly.level = cell.leaf;
				slot.SetJelly(jelly);
				jelly.Initialize();
			});
		}

		/// <summary>
		/// Collectors are recorded in field.collectors as 1.
		/// </summary>
		public void GenerateCollectors()
		{
			ForEachCell((slot, cell) =>
			{
				if (!cell.collector)
				{
					return;
				}
				field.collectors[slot.x, slot.y] = 1;
				Collector collector = ContentAssistant.main.GetItem<Collector>("Collector", slot.transform.position);
				collector.name = "Collector_" + slot.x + "x" + slot.y;
				collector.transform.SetParent(slot.transform, true);
				collector.slot = slot;
				slot.SetCollector(collector);
				collector.Initialize();
			});
		}

		/// <summary>
		/// The colour comes from the cell's fruit, with negatives read as 0, and picks the prefab
		/// by name. Worked example: fruit 3 gives "Flowerbed03". Setting the slot's block makes
		/// GenerateBlocks and GenerateChips skip this slot.
		/// </summary>
		public virtual void GenerateFlowerbeds()
		{
			ForEachCell((slot, cell) =>
			{
				if (!cell.isFruitBox)
				{
					return;
				}
				int color = Mathf.Max(0, cell.fruit);
				GameObject o = ContentAssistant.main.GetItem("Flowerbed0" + color, slot.transform.position);
				o.name = "Flowerbed0" + color + "_" + slot.x + "x" + slot.y;
				o.transform.SetParent(slot.transform, true);
				Flowerbed flowerbed = o.GetComponent<Flowerbed>();
				flowerbed.id = color;
				flowerbed.slot = slot;
				field.blocks[slot.x, slot.y] = 1;
				slot.SetBlock(flowerbed);
				flowerbed.Initialize();
			});
		}

		/// <summary>
		/// The well's level is at least 1 and is also written to field.blocks; its colour comes
		/// from fruit, with negatives read as 0.
		/// </summary>
		public virtual void GenerateWells()
		{
			ForEachCell((slot, cell) =>
			{
				if (!cell.isChipsFountainWell)
				{
					return;
				}
				Well well = ContentAssistant.main.GetItem<Well>("Well", slot.transform.position);
				well.name = "Well_" + slot.x + "x" + slot.y;
				well.transform.SetParent(slot.transform, true);
				well.slot = slot;
				well.id = Mathf.Max(0, cell.fruit);
				well.level = Mathf.Max(1, cell.boxLevel);
				field.blocks[slot.x, slot.y] = well.level;
				slot.SetBlock(well);
				well.Initialize();
			});
		}

		/// <summary>
		/// Two passes: every portal is collected first, so each can find its pair, and only then is
		/// each one initialized.
		/// </summary>
		public virtual void GeneratePortals()
		{
			List<Portal> portals = new List<Portal>();
			ForEachCell((slot, cell) =>
			{
				if (cell.rabbitHole == 0)
				{
					return;
				}
				field.portals[slot.x, slot.y] = cell.rabbitHole;
				GameObject o = ContentAssistant.main.GetItem("Portal", slot.transform.position);
				o.name = "Portal_" + slot.x + "x" + slot.y;
				o.transform.SetParent(slot.transform, true);
				Portal portal = o.GetComponent<Portal>();
				portal.slot = slot;
				portal.id = cell.rabbitHole;
				slot.SetPortal(portal);
				portals.Add(portal);
			});
			// A negative id is an entrance, the positive one of the same number its exit.
			foreach (Portal portal in portals)
			{
				// Takes the first other portal with the opposite id, or null if there is none. A
				// pair -2 and 2 links in both directions, because each side searches for the
				// other.
				Portal pair = portals.Find(p => p != portal && p.id == -portal.id);
				portal.Connected = pair;
			}
			foreach (Portal portal in portals)
			{
				portal.Initialize();
			}
		}

		/// <summary>
		/// Creates a hole on each lizard birth cell, adding the LizardHole component if the prefab
		/// lacks one. The hole's colour comes from fruit and plus from lizardExtBirth.
		/// GenerateChips has already left these cells without a chip.
		/// </summary>
		public virtual void GenerateLizards()
		{
			ForEachCell((slot, cell) =>
			{
				if (!cell.lizardBirth)
				{
					return;
				}
				field.lizard[slot.x, slot.y] = true;
				string name = "LizardHole";
				GameObject o = ContentAssistant.main.GetItem(name, slot.transform.position);
				o.name = name + "_" + slot.x + "x" + slot.y;
				o.transform.SetParent(slot.transform, true);
				LizardHole hole = o.GetComponent<LizardHole>();
				if (hole == null)
				{
					hole = o.AddComponent<LizardHole>();
				}
				hole.slot = slot;
				hole.color = cell.fruit;
				hole.plus = cell.lizardExtBirth;
				hole.Initialize();
			});
		}

		/// <summary>
		/// Skips slots that already have a block, such as a flowerbed or a well. Riddle boxes and
		/// coloured items go to GetNewItem; everything else is named by GetBlockName and set up by
		/// its type.
		/// </summary>
		public virtual void GenerateBlocks()
		{
			ForEachCell((slot, cell) =>
			{
				if (slot.GetBlock() != null)
				{
					return;
				}
				if (cell.riddleBoxSpawnCount > 0 || !string.IsNullOrEmpty(cell.coloredItemTargetColors))
				{
					GetNewItem(slot, cell);
					return;
				}
				string blockName = GetBlockName(cell);
				if (blockName == null)
				{
					return;
				}
				// Any chip already here is hidden, so the block takes its place.
				if (slot.GetChip() != null)
				{
					slot.GetChip().HideChip();
				}
				GameObject o = ContentAssistant.main.GetItem(blockName, slot.transform.position);
				o.name = blockName + "_" + slot.x + "x" + slot.y;
				o.transform.SetParent(slot.transform, true);
				Block block = o.GetComponent<Block>();
				block.slot = slot;
				// Level is at least 1, so a block without boxLevel still has one hit.
				block.level = Mathf.Max(1, cell.boxLevel);
				if (blockName != "Block" && blockName != "Stone")
				{
					// Only named blocks other than plain boxes and stones take the cell's fruit as
					// their colour.
					block.color = cell.fruit;
				}
				// Records the block's level in the field data as well as on the slot.
				field.blocks[slot.x, slot.y] = block.level;
				slot.SetBlock(block);
				if (block is Lawnmower)
				{
					Lawnmower mower = (Lawnmower)block;
					// The direction value is cast straight to MoveDirection; the other settings
					// come from the cell's lawnmower fields.
					mower.direction = (MoveDirection)cell.lawnmowerDirection;
					mower.activateCount = cell.lawnmowerBottleCount;
					mower.targetColor = cell.lawnmowerTargetColor;
					mower.speed = cell.lawnmowerSpeed;
					mower.destroyExplosionRadius = cell.destroyExplosionRadius;
				}
				else if (block is BidirectionalDrill)
				{
					BidirectionalDrill drill = (BidirectionalDrill)block;
					drill.viewDirection = (MoveDirection)cell.lawnmowerDirection;
					drill.activateCount = cell.lawnmowerBottleCount;
					drill.targetColor = cell.lawnmowerTargetColor;
					drill.speed = cell.lawnmowerSpeed;
				}
				else if (block is MultiBlock)
				{
					((MultiBlock)block).width = cell.width;
					((MultiBlock)block).height = cell.height;
				}
				else if (block is ColorBottle)
				{
					((ColorBottle)block).Initialize(cell);
					// A colour bottle is set up through Initialize(cell) and returns here, so the
					// plain Initialize below never runs for it.
					return;
				}
				block.Initialize();
			});
		}

		/// <summary>
		/// The prefab of the block a level cell names: a colour bottle by its capacity, a block of
		/// several cells by its size (its cell is the top left one), a drill or a lawnmower by its
		/// direction (a drill's cell is a Drill one), a berry bush or a bottle by the cell's item,
		/// then stones and boxes; null when the cell has no block.
		/// </summary>
		static string GetBlockName(Match3Level.CellData cell)
		{
			// The checks run in priority order, so the first match wins: a cell with
			// bottleCapacity is a bottle even if width and height are also set.
			if (cell.bottleCapacity > 0)
			{
				return "ColorBottle";
			}
			if (cell.width > 0 && cell.height > 0)
			{
				return "MultiBlock";
			}
			if (cell.lawnmowerDirection >= 0)
			{
				// A negative direction means no mower. Worked example: direction 0 with the Drill
				// item gives "BidirectionalDrill", and direction 0 with any other item gives
				// "Lawnmower".
				return cell.fruit == (int)Constants.ChipType.Drill ? "BidirectionalDrill" : "Lawnmower";
			}
			if (cell.fruit == (int)Constants.ChipType.Berry)
			{
				return "BerriesBush";
			}
			if (cell.fruit == (int)Constants.ChipType.Bottle)
			{
				return "Bottle";
			}
			if (cell.oldRock == Match3Level.LevelData.STONE_EMPTY || cell.rock)
			{
				return "Stone";
			}
			// A box needs either boxLevel above 0 or a non-empty oldBlockFull; if nothing matches,
			// the cell has no block and null comes back.
			if (cell.boxLevel > 0 || !string.IsNullOrEmpty(cell.oldBlockFull))
			{
				return "Block";
			}
			return null;
		}

		/// <summary>
		/// The fixed pieces a cell holds in place of a chip: a riddle box (it stays, neither
		/// falling, swapped nor matched, and throws the items of its list around) or a coloured
		/// item (it keeps its slot, which neither swaps nor falls, until its last colour is matched).
		/// </summary>
		void GetNewItem(Slot slot, Match3Level.CellData cell)
		{
			// Called only when the cell has a riddle box spawn count or coloured-item target
			// colours; any chip already in the slot is hidden first.
			if (slot.GetChip() != null)
			{
				slot.GetChip().HideChip();
			}
			if (cell.riddleBoxSpawnCount > 0)
			{
				// Placed straight into the slot, since it is not detached; the four lock flags
				// hold it out of swaps, matches, falls and replacement.
				RiddleBox box = (RiddleBox)CreateChip("RiddleBox", slot.x, slot.y, slot.transform.position, cell.fruit, false);
				box.lockSwap = true;
				box.lockMatch = true;
				box.lockGravity = true;
				box.lockReplace = true;
				box.Initialize(cell);
				return;
			}
			ColoredItem item = (ColoredItem)CreateChip("ColoredItem", slot.x, slot.y, slot.transform.position, cell.fruit, false);
			item.Initialize(cell);
			// The coloured item's slot is locked and no longer falls, which undoes the gravity
			// GenerateSlots set.
			slot.locked = true;
			slot.gravity = false;
		}

		/// <summary>
		/// Skips cells without mud and slots that already have a chip. GROUND_WITH_BOMB makes a
		/// bomb under soil; every other mud string makes a ground piece whose stones and jewels are
		/// read from the string.
		/// </summary>
		public virtual void GenerateGround()
		{
			ForEachCell((slot, cell) =>
			{
				if (string.IsNullOrEmpty(cell.oldMud) || slot.GetChip() != null)
				{
					return;
				}
				if (cell.oldMud == Match3Level.LevelData.GROUND_WITH_BOMB)
				{
					// Bomb radius is bombPower - 1, clamped at 0. Worked example: bombPower 3
					// gives radius 2. The bomb is not added to allGrounds.
					Chip bomb = AddPowerup(slot.x, slot.y, Mathf.Max(0, cell.bombPower - 1));
					Shell soil = ContentAssistant.main.GetItem<Shell>("Soil");
					soil.SetPower(1);
					bomb.SetShell(soil);
					return;
				}
				// DOUBLE_STONES is checked first because it also contains STONES. Worked example:
				// "DOUBLE_STONES" gives 2, "STONES" gives 1 and anything else 0; diamonds are read
				// the same way.
				int stones = cell.oldMud.Contains("DOUBLE_STONES") ? 2 : (cell.oldMud.Contains("STONES") ? 1 : 0);
				int jewels = cell.oldMud.Contains("DOUBLE_DIAMONDS") ? 2 : (cell.oldMud.Contains("DIAMONDS") ? 1 : 0);
				GameObject o = ContentAssistant.main.GetItem("Ground", slot.transform.position);
				o.name = "Ground_" + slot.x + "x" + slot.y;
				Chip chip = o.GetComponent<Chip>();
				chip.id = (int)Constants.ChipType.Ground;
				Ground ground = o.GetComponent<Ground>();
				ground.cId = chip.id;
				ground.LockPower = stones;
				ground.SetJewels(jewels);
				// Not detached, so the ground goes into the slot as its chip; GenerateChips then
				// leaves this slot alone.
				PlaceChip(chip, slot.x, slot.y, false);
				allGrounds.Add(ground);
			});
			foreach (Ground ground in allGrounds)
			{
				ground.Initialize();
			}
		}

		/// <summary>
		/// Reads each photo fragment's type: even types are horizontal and odd types vertical. A
		/// fragment that would reach past the right or top edge is skipped whole.
		/// </summary>
		public virtual void GenerateGnomes()
		{
			if (fieldData.photoFragments == null)
			{
				return;
			}
			foreach (Match3Level.PhotoFragment fragment in fieldData.photoFragments)
			{
				int type = fragment.type;
				bool horizontal = type % 2 == 0;
				// Worked example: type 4 is horizontal with size 2, so endX = x + 5 and endY = y +
				// 2, covering 6×3 cells. Type 3 is vertical with size 1, so endX = x + 1 and endY
				// = y + 3, covering 2×4 cells.
				int size = horizontal ? type / 2 : (type - 1) / 2;
				int startX = fragment.x;
				int startY = fragment.y;
				int endX = horizontal ? startX + size * 2 + 1 : startX + size;
				int endY = horizontal ? startY + size : startY + size * 2 + 1;
				if (endX >= field.width || endY >= field.height)
				{
					continue;
				}
				for (int x = startX; x <= endX; x++)
				{
					for (int y = startY; y <= endY; y++)
					{
						// Marks every cell of the fragment's rectangle, inclusive of both ends.
						field.gnomes[x, y] = 1;
					}
				}
				// Placed at the centre of its start cell and parented to slotFolder rather than to
				// a slot.
				Gnome gnome = ContentAssistant.main.GetItem<Gnome>("Gnome", GetSlotPosition(startX, startY));
				gnome.name = "Gnome_" + type;
				gnome.transform.SetParent(slotFolder.transform, true);
				gnome.startX = startX;
				gnome.startY = startY;
				gnome.endX = endX;
				gnome.endY = endY;
				gnome.size = size;
				gnome.type = type;
				gnome.id = (int)Constants.ChipType.PhotoPart;
				gnome.cId = gnome.id;
				gnome.Initialize();
			}
		}

		public virtual void GenerateHoney()
		{
			ForEachCell((slot, cell) =>
			{
				// Any positive yogurt value gives one honey.
				if (cell.yogurt > 0)
				{
					GetNewHoney(slot.x, slot.y, slot.transform.position);
				}
			});
		}

		/// <summary>
		/// Visits column by column, bottom to top, and only cells that have a slot.
		/// </summary>
		void ForEachCell(Action<Slot, Match3Level.CellData> action)
		{
			for (int x = 0; x < field.width; x++)
			{
				for (int y = 0; y < field.height; y++)
				{
					Slot slot = GetSlot(x, y);
					if (slot != null)
					{
						action(slot, GetCell(x, y));
					}
				}
			}
		}
		#endregion

		#region Slots
		/// <summary>
		/// Coordinates inside the grid are read from the grid, falling back to the dictionary when
		/// the grid is empty. Coordinates outside it are answered only by the dictionary, and null
		/// is returned when neither has a slot.
		/// </summary>
		public Slot GetSlot(int x, int y)
		{
			if (x < 0 || y < 0 || x >= _grid.GetLength(0) || y >= _grid.GetLength(1))
			{
				Slot slot;
				if (slots.TryGetValue(new Vector2(x, y), out slot))
				{
					return slot;
				}
				return null;
			}
			Slot s = _grid[x, y];
			if (s == null)
			{
				slots.TryGetValue(new Vector2(x, y), out s);
			}
			return s;
		}

		public Slot GetNearSlot(int x, int y, Side side)
		{
			// Returns null past the edge or over a hole, since GetSlot does.
			return GetSlot(x + Utils.SideOffsetX(side), y + Utils.SideOffsetY(side));
		}

		public Jelly GetJelly(int x, int y)
		{
			Slot slot = GetSlot(x, y);
			return slot != null ? slot.GetJelly() : null;
		}

		public bool GetWater(int x, int y)
		{
			// Gives false while no field has been created.
			return field != null && field.GetWater(x, y);
		}

		public int GetTransporters(int x, int y)
		{
			return field != null ? field.GetTransporters(x, y) : 0;
		}

		/// <summary>
		/// Reuses the caller's list, creating one if it is null, and always clears it before
		/// filling.
		/// </summary>
		public void GetSlots(Predicate<Slot> condition, ref List<Slot> result)
		{
			if (result == null)
			{
				result = new List<Slot>();
			}
			result.Clear();
			foreach (Slot slot in allSlots)
			{
				if (slot != null && condition(slot))
				{
					result.Add(slot);
				}
			}
		}

		public Slot GetRandomSlot(Predicate<Slot> condition, Predicate<Slot> extraCondition = null)
		{
			// Null slots are skipped before the conditions run; extraCondition is optional.
			List<Slot> candidates = allSlots.FindAll(s => s != null && condition(s) && (extraCondition == null || extraCondition(s)));
			if (candidates.Count == 0)
			{
				return null;
			}
			// The integer Random.Range excludes its upper bound, so with 5 candidates each index
			// from 0 to 4 is equally likely.
			return candidates[UnityEngine.Random.Range(0, candidates.Count)];
		}

		public Slot GetRandomSlotToReplaceChip(bool simple, Predicate<Slot> condition = null, bool withoutTransporters = false, bool box = false, Predicate<Slot> extraCondition = null)
		{
			return GetRandomSlot(s =>
			{
				// box chooses which SessionAssistant test is used; condition is only checked for
				// slots that pass it.
				bool replaceable = box
					? SessionAssistant.CanReplaceChipBox(s, simple, withoutTransporters)
					: SessionAssistant.CanReplaceChip(s, simple, withoutTransporters);
				return replaceable && (condition == null || condition(s));
			}, extraCondition);
		}

		public bool IsSlotLocked(Slot slot, bool withoutTransporters = false)
		{
			return SessionAssistant.IsSlotLocked(slot, withoutTransporters);
		}

		public bool IsChipFree(Slot slot, bool simple = false, bool withoutTransporters = false)
		{
			return SessionAssistant.IsChipFree(slot, simple, withoutTransporters);
		}
		#endregion

		#region Cache
		/// <summary>
		/// Ignores null or destroyed items, and ignores an item already listed under its type.
		/// </summary>
		public void CacheItem(MonoBehaviour item)
		{
			if (item == null)
			{
				return;
			}
			List<MonoBehaviour> list = ForceCachedItemsList(item.GetType());
			if (!list.Contains(item))
			{
				list.Add(item);
			}
		}

		public void RemoveCachedItem(MonoBehaviour item)
		{
			// The cast to object tests only for a null reference, so an already destroyed Unity
			// object is still removed from its list.
			if ((object)item == null)
			{
				return;
			}
			List<MonoBehaviour> list;
			if (_cachedItems.TryGetValue(item.GetType(), out list))
			{
				list.Remove(item);
			}
		}

		/// <summary>
		/// The live list of the cached items of this type, made empty if there is none yet; it
		/// keeps following the board.
		/// </summary>
		public List<MonoBehaviour> ForceCachedItemsList(Type type)
		{
			List<MonoBehaviour> list;
			if (!_cachedItems.TryGetValue(type, out list))
			{
				list = new List<MonoBehaviour>();
				_cachedItems.Add(type, list);
			}
			return list;
		}

		public bool HasCachedItems(Type type)
		{
			return GetCachedItemsCount(type) > 0;
		}

		public List<MonoBehaviour> GetCachedItems(Type type)
		{
			List<MonoBehaviour> list;
			if (_cachedItems.TryGetValue(type, out list))
			{
				// Destroyed items compare equal to null in Unity and are pruned here. The cache's
				// own list is returned, so changes the caller makes reach the cache; an unknown
				// type gets a new empty list that is not stored.
				list.RemoveAll(item => item == null);
				return list;
			}
			return new List<MonoBehaviour>();
		}

		public int GetCachedItemsCount(Type type)
		{
			List<MonoBehaviour> list;
			if (_cachedItems.TryGetValue(type, out list))
			{
				// Counting prunes destroyed items too, so HasCachedItems answers only for live
				// ones.
				list.RemoveAll(item => item == null);
				return list.Count;
			}
			return 0;
		}
		#endregion

		#region Factories
		/// <summary>
		/// Makes a piece for an id of the chip set (what generators and the start of the level
		/// roll): 6 is an acorn, 7 jam, the firework item a firework, anything else a plain chip.
		/// </summary>
		public Chip GetNewChipById(int id, int x, int y, Vector3 position)
		{
			if (id == (int)Constants.ChipType.Nut)
			{
				return GetNewAcorn(x, y, position);
			}
			if (id == 7)
			{
				return GetNewJuice(x, y, position);
			}
			if (id == (int)ItemType.Firework)
			{
				return GetNewFirework(x, y, position);
			}
			return GetNewSimpleChip(x, y, position, id);
		}

		/// <summary>
		/// Makes a piece for a Constants.ChipType id (level cells, the creator, the tutorial).
		/// </summary>
		public Chip GetNewChipByType(int chipType, int x, int y, Vector3 position)
		{
			switch (chipType)
			{
				case (int)Constants.ChipType.Juice:
				case (int)Constants.ChipType.Jam:
					return GetNewJuice(x, y, position);
				case (int)Constants.ChipType.Acorn:
				case (int)Constants.ChipType.Nut:
					return GetNewAcorn(x, y, position);
				case (int)Constants.ChipType.Bomb1:
				case (int)Constants.ChipType.Bomb2:
				case (int)Constants.ChipType.Bomb3:
				case (int)Constants.ChipType.Bomb4:
					// The radius is the type's distance from Bomb1, so Bomb1 gives radius 0; the
					// colour is rolled at random.
					return GetNewBombByRadius(x, y, position, chipType - (int)Constants.ChipType.Bomb1);
				case (int)Constants.ChipType.Rainbow:
					return GetNewRainbow(x, y, position);
				case (int)Constants.ChipType.Empty:
					return GetNewEmptyChip(x, y, position);
			}
			if (chipType < 0)
			{
				// A negative type means a random plain colour; any other unlisted type is used
				// directly as a plain chip id.
				return GetNewSimpleChip(x, y, position, ChipSet.GetRandomSimpleChipId());
			}
			return GetNewSimpleChip(x, y, position, chipType);
		}

		/// <summary>
		/// Adds a Chip component when the prefab lacks one, copies the id to any Collectible as
		/// well, then places the chip.
		/// </summary>
		Chip CreateChip(string prefabName, int x, int y, Vector3 position, int id, bool detached)
		{
			GameObject o = ContentAssistant.main.GetItem(prefabName, position);
			Chip chip = o.GetComponent<Chip>();
			if (chip == null)
			{
				chip = o.AddComponent<Chip>();
			}
			chip.id = id;
			Collectible collectible = o.GetComponent<Collectible>();
			if (collectible != null)
			{
				collectible.cId = id;
			}
			PlaceChip(chip, x, y, detached);
			return chip;
		}

		/// <summary>
		/// The chip joins allChips once, even when no slot exists at (x, y); in that case it stays
		/// where it was made, unparented and unrenamed.
		/// </summary>
		void PlaceChip(Chip chip, int x, int y, bool detached)
		{
			if (!allChips.Contains(chip))
			{
				allChips.Add(chip);
			}
			Slot slot = GetSlot(x, y);
			if (slot == null)
			{
				return;
			}
			chip.name = chip.name + "_" + x + "x" + y;
			// A detached chip goes under the slot's parent without entering the slot, so the
			// slot's current chip stays.
			if (detached)
			{
				chip.transform.SetParent(slot.transform.parent, true);
				return;
			}
			slot.SetChip(chip);
		}

		public Chip GetNewSimpleChip(int x, int y, Vector3 position, int id, int idSign = 0, int bonus = 0, bool detached = false)
		{
			Chip chip = CreateChip("SimpleChip", x, y, position, id, detached);
			chip.signType = idSign;
			// The bonus is cast to Chip.BonusType; 0 is the default value.
			chip.bonus = (Chip.BonusType)bonus;
			return chip;
		}

		public Chip GetNewEmptyChip(int x, int y, Vector3 position)
		{
			return CreateChip("Empty", x, y, position, (int)Constants.ChipType.Empty, false);
		}

		public Chip GetNewJuice(int x, int y, Vector3 position)
		{
			return CreateChip("Juice", x, y, position, (int)Constants.ChipType.Jam, false);
		}

		public Chip GetNewAcorn(int x, int y, Vector3 position)
		{
			return CreateChip("Acorn", x, y, position, (int)Constants.ChipType.Nut, false);
		}

		public Chip GetNewFirework(int x, int y, Vector3 position)
		{
			return CreateChip("Firework", x, y, position, (int)ItemType.Firework, false);
		}

		public Chip GetNewLizard(int x, int y, Vector3 position, int color)
		{
			Chip chip = CreateChip("Lizard", x, y, position, color, false);
			chip.chipType = "Lizard";
			return chip;
		}

		public Chip GetNewRainbow(int x, int y, Vector3 position, bool detached = false)
		{
			return CreateChip("Rainbow", x, y, position, (int)Constants.ChipType.Rainbow, detached);
		}

		/// <summary>
		/// A bomb of the radius with a random plain colour.
		/// </summary>
		public Chip GetNewBombByRadius(int x, int y, Vector3 position, int radius)
		{
			return GetNewBomb(x, y, position, radius, ChipSet.GetRandomSimpleChipId(), -1);
		}

		Chip GetNewBomb(int x, int y, Vector3 position, int radius, int id, int energy)
		{
			Chip chip = CreateChip("Bomb", x, y, position, id, false);
			Bomb bomb = chip.GetComponent<Bomb>();
			if (bomb == null)
			{
				bomb = chip.gameObject.AddComponent<Bomb>();
			}
			// The radius is clamped to the range 0 to Constants.MaxBombRadius first. Energy -1
			// then gives the clamped radius plus one: radius 2 gives energy 3.
			bomb.Radius = Mathf.Clamp(radius, 0, Constants.MaxBombRadius);
			bomb.Energy = energy >= 0 ? energy : bomb.Radius + 1;
			return chip;
		}

		/// <summary>
		/// A rocket of the colour id; count is how many chips of its colour it fires at.
		/// </summary>
		public Chip GetNewSwapRocket(int x, int y, Vector3 position, int id, int count)
		{
			// Worked example: count 3 picks "SwapRocket", and any count above 3 (as 5) picks
			// "SwapRocket5".
			Chip chip = CreateChip(count > 3 ? "SwapRocket5" : "SwapRocket", x, y, position, id, false);
			CubeBooster booster = chip.GetComponent<CubeBooster>();
			if (booster != null)
			{
				booster.Id = id;
				booster.CountDestroyChip = count;
				booster.Initialize();
			}
			return chip;
		}

		/// <summary>
		/// Puts a bomb of the radius into slot (x, y) in place of its chip, keeping the chip's
		/// colour. Energy -1 gives the bomb the energy of its radius.
		/// </summary>
		public Chip AddPowerup(int x, int y, int radius, int energy = -1, int bonus = 0)
		{
			Slot slot = GetSlot(x, y);
			if (slot == null)
			{
				return null;
			}
			int id = ChipSet.GetRandomSimpleChipId();
			Chip old = slot.GetChip();
			if (old != null)
			{
				// The colour is kept only from a plain chip: id 0 to 11 with no powerup. Any other
				// chip gives the bomb a random colour, and the old chip is hidden either way.
				if (old.id >= 0 && old.powerup == Chip.PowerupType.None && old.id <= 11)
				{
					id = old.id;
				}
				old.HideChip();
			}
			Chip chip = GetNewBomb(x, y, slot.transform.position, radius, id, energy);
			chip.bonus = (Chip.BonusType)bonus;
			return chip;
		}

		public Lock GetNewLock(int x, int y, Vector3 position, int power)
		{
			Slot slot = GetSlot(x, y);
			// A lock needs a slot holding a chip, otherwise null; a power above 1 picks the
			// "Lock2" prefab.
			if (slot == null || slot.GetChip() == null)
			{
				return null;
			}
			Lock l = ContentAssistant.main.GetItem<Lock>(power > 1 ? "Lock2" : "Lock", position);
			l.name = "Lock_" + x + "x" + y;
			l.transform.SetParent(slot.transform, true);
			l.slot = slot;
			l.power = power;
			// Records the lock's power in the field data as well as on the slot.
			field.lockchip[x, y] = power;
			slot.SetLock(l);
			l.Initialize();
			return l;
		}

		public Honey GetNewHoney(int x, int y, Vector3 position)
		{
			Slot slot = GetSlot(x, y);
			if (slot == null)
			{
				return null;
			}
			GameObject o = ContentAssistant.main.GetItem("Honey", position);
			o.name = "Honey_" + x + "x" + y;
			o.transform.SetParent(slot.transform, true);
			Honey honey = o.GetComponent<Honey>();
			honey.slot = slot;
			slot.SetHoney(honey);
			allOccupant.Add(honey);
			honey.Initialize();
			return honey;
		}

		/// <summary>
		/// Gives a random plain chip of colour id the sign idSign, after a signed chip was
		/// collected.
		/// </summary>
		public Chip CreatSign(int id, int idSign)
		{
			// The check on GetChip runs only after the slot has passed CanReplaceChip, because the
			// two are joined with && in GetRandomSlotToReplaceChip.
			Slot slot = GetRandomSlotToReplaceChip(true, s => s.GetChip().id == id && s.GetChip().signType == 0);
			if (slot == null)
			{
				return null;
			}
			Chip old = slot.GetChip();
			old.HideChip();
			return GetNewSimpleChip(slot.x, slot.y, slot.transform.position, id, idSign);
		}
		#endregion

		#region Boosters
		public Chip ReplaceRandomChipToPowerup(int radius, bool simple)
		{
			// Picks any replaceable slot; simple is passed on to the SessionAssistant test, and
			// AddPowerup keeps a plain chip's colour for the bomb.
			Slot slot = GetRandomSlotToReplaceChip(simple);
			if (slot == null)
			{
				return null;
			}
			return AddPowerup(slot.x, slot.y, radius);
		}

		public Chip ReplaceRandomChipToRainbow()
		{
			Slot slot = GetRandomSlotToReplaceChip(true);
			if (slot == null)
			{
				return null;
			}
			// The old chip's colour is dropped, since the rainbow always has the Rainbow id.
			slot.GetChip().HideChip();
			return GetNewRainbow(slot.x, slot.y, slot.transform.position);
		}

		public Chip ReplaceRandomChipToSwapRocket()
		{
			return ReplaceRandomChipToRocket(3);
		}

		public Chip ReplaceRandomChipToSwapRocket5()
		{
			return ReplaceRandomChipToRocket(5);
		}

		Chip ReplaceRandomChipToRocket(int count)
		{
			Slot slot = GetRandomSlotToReplaceChip(true);
			if (slot == null)
			{
				return null;
			}
			Chip old = slot.GetChip();
			// The rocket takes the replaced chip's colour id, which is read before that chip is
			// hidden.
			int id = old.id;
			old.HideChip();
			return GetNewSwapRocket(slot.x, slot.y, slot.transform.position, id, count);
		}
		#endregion
	}
}
