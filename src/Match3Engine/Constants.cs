/*
 * Constants of the match-3 engine. ChipType is the id space shared by chips, level cells
 * (CellData.fruit), collect tasks and the level creator: the colours 0..9 are plain chips
 * (ids 0..11 are kept for them), the ids from 11 up are special pieces and task items. The crush
 * sound and effect names are indexed by bomb radius, the simple chip crush effects by chip id.
 * A bomb of radius r clears the cells within r + 1.5 of it (3x3 for radius 0) and shakes the ring
 * one cell wider; GetExplosion picks the blast of two bombs swapped together.
 */
using System.Collections.Generic;
using Match3Engine.Explosions;
using UnityEngine;

namespace Match3Engine
{
	public static class Constants
	{
		public enum ChipType
		{
			Cherry = 0,
			Apple = 1,
			Bilberry = 2,
			Lemon = 3,
			Grape = 4,
			Raspberry = 5,
			Nut = 6,
			Jam = 8,
			PhotoPart = 11,
			Ground = 12,
			Berry = 13,
			Grass = 14,
			Lizard = 15,
			Honey = 16,
			OneLevelLock = 17,
			TwoLevelLock = 18,
			Juice = 19,
			Empty = 20,
			Bomb1 = 22,
			Bomb2 = 23,
			Bomb3 = 24,
			Bomb4 = 25,
			Rainbow = 26,
			Acorn = 27,
			// Level cells naming the builder's pieces that carry no data of their own: a berry
			// bush is a Berry cell (the berries it gives), a bottle a cell of the bonus it gives.
			Drill = 28,
			Bottle = 40,

			// Creator colour letters for the plain chips.
			R = 0,
			G = 1,
			B = 2,
			Y = 3,
			P = 4,
			O = 5,
			Cap = 8,
			W = 9
		}

		/// <summary>
		/// Special pieces placed by the level creator, with their ChipType ids.
		/// </summary>
		public enum GsChipType
		{
			Cap = 8,
			Juice = 19
		}

		/// <summary>
		/// Plain chip colours placed by the level creator; RandomColor leaves the colour to the
		/// level's fruit probabilities.
		/// </summary>
		public enum SimpleChipType
		{
			RandomColor = -1,
			R = 0,
			G = 1,
			B = 2,
			Y = 3,
			P = 4,
			O = 5,
			W = 9
		}

		public const int MaxBombRadius = 5;

		public static readonly string[] BombCrushSounds = { "BombCrush0", "BombCrush1", "BombCrush2", "BombCrush3" };

		public static readonly string[] BombCrushEffects = { "BombCrush0", "BombCrush1", "BombCrush2", "BombCrush3", "BombCrush4", "BombCrush5" };

		public static readonly string[] SimpleChipCrushNames =
		{
			"SimpleCrush0", "SimpleCrush1", "SimpleCrush2", "SimpleCrush3", "SimpleCrush4",
			"SimpleCrush5", "SimpleCrush6", "SimpleCrush7", "SimpleCrush8", "SimpleCrush9"
		};

		private static readonly Dictionary<int, int[,]> _explosionMaps = new Dictionary<int, int[,]>();
		private static readonly Dictionary<int, int[,]> _impulseMaps = new Dictionary<int, int[,]>();

		private static readonly int[,] _mixVerticalMap = BuildLine(false, 10);

		/// <summary>
		/// The localization key of a chip id, as the task panel names it.
		/// </summary>
		public static string GetLocalizationString(int id)
		{
			if (System.Enum.IsDefined(typeof(ChipType), id))
			{
				return ((ChipType)id).ToString();
			}
			return "Item" + id;
		}

		/// <summary>
		/// Offsets {dx, dy} of the cells a bomb of this radius clears, its own cell included.
		/// </summary>
		public static int[,] GetExplosionMap(int radius)
		{
			radius = Mathf.Clamp(radius, 0, MaxBombRadius);
			int[,] map;
			if (!_explosionMaps.TryGetValue(radius, out map))
			{
				float r = radius + 1.5f;
				map = BuildRing(-1f, r);
				_explosionMaps.Add(radius, map);
			}
			return map;
		}

		/// <summary>
		/// Offsets of the cells around the blast whose chips are pushed by it.
		/// </summary>
		public static int[,] GetImpulseMap(int radius)
		{
			radius = Mathf.Clamp(radius, 0, MaxBombRadius);
			int[,] map;
			if (!_impulseMaps.TryGetValue(radius, out map))
			{
				map = BuildRing(radius + 1.5f, radius + 2.5f);
				_impulseMaps.Add(radius, map);
			}
			return map;
		}

		/// <summary>
		/// The blast of two bombs swapped together, dx and dy being the distance between them.
		/// Two small bombs make a line across the board along the swap; bigger ones make one blast
		/// wider than both.
		/// </summary>
		public static IExplosion GetExplosion(int radiusA, int radiusB, int dx, int dy)
		{
			if (radiusA == 0 && radiusB == 0)
			{
				if (dx != 0)
				{
					return new MixExplosion_0_0_Hor();
				}
				return new MixExplosion(_mixVerticalMap);
			}
			int radius = Mathf.Min(Mathf.Max(radiusA, radiusB) + Mathf.Min(radiusA, radiusB) + 1, MaxBombRadius);
			return new MapExplosion(GetExplosionMap(radius), GetImpulseMap(radius));
		}

		private static int[,] BuildRing(float inner, float outer)
		{
			List<int[]> cells = new List<int[]>();
			int size = Mathf.CeilToInt(outer);
			float inner2 = inner < 0 ? -1f : inner * inner;
			float outer2 = outer * outer;
			for (int dx = -size; dx <= size; dx++)
			{
				for (int dy = -size; dy <= size; dy++)
				{
					float d2 = dx * dx + dy * dy;
					if (d2 > inner2 && d2 <= outer2)
					{
						cells.Add(new[] { dx, dy });
					}
				}
			}
			int[,] map = new int[cells.Count, 2];
			for (int i = 0; i < cells.Count; i++)
			{
				map[i, 0] = cells[i][0];
				map[i, 1] = cells[i][1];
			}
			return map;
		}

		private static int[,] BuildLine(bool horizontal, int length)
		{
			List<int[]> cells = new List<int[]>();
			for (int i = -length; i <= length; i++)
			{
				cells.Add(horizontal ? new[] { i, 0 } : new[] { 0, i });
			}
			cells.Add(horizontal ? new[] { 0, -1 } : new[] { -1, 0 });
			cells.Add(horizontal ? new[] { 0, 1 } : new[] { 1, 0 });
			int[,] map = new int[cells.Count, 2];
			for (int i = 0; i < cells.Count; i++)
			{
				map[i, 0] = cells[i][0];
				map[i, 1] = cells[i][1];
			}
			return map;
		}
	}
}
