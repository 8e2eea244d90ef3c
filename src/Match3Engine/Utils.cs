/*
 * Small helpers of the match-3 engine: waiting until a condition has held for a while, the sides
 * of a slot and their mirrors, 2D vector rotation, child sprites, and the neighbour bit map that
 * bordered tiles (ground, honey, water) use to pick their corner sprites. A neighbour bit is set
 * in a tile's Env when that side is open (no tile of the same kind there).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public static class Utils
	{
		public enum TileBorder
		{
			LeftTop = 0,
			LeftBottom = 1,
			RightTop = 2,
			RightBottom = 3
		}

		public const int NearLeftTop = 1;
		public const int NearTop = 2;
		public const int NearRightTop = 4;
		public const int NearRight = 8;
		public const int NearRightBottom = 16;
		public const int NearBottom = 32;
		public const int NearLeftBottom = 64;
		public const int NearLeft = 128;

		public static readonly Side[] allSides =
		{
			Side.Top, Side.Bottom, Side.Left, Side.Right,
			Side.TopLeft, Side.TopRight, Side.BottomLeft, Side.BottomRight
		};

		public static readonly Side[] straightSides = { Side.Top, Side.Bottom, Side.Left, Side.Right };

		public static readonly Side[] slantedSides = { Side.TopLeft, Side.TopRight, Side.BottomLeft, Side.BottomRight };

		/// <summary>
		/// Neighbour bit to its offset {dx, dy}; y grows upward.
		/// </summary>
		public static readonly Dictionary<int, int[]> DirMap = new Dictionary<int, int[]>
		{
			{ NearLeftTop, new[] { -1, 1 } },
			{ NearTop, new[] { 0, 1 } },
			{ NearRightTop, new[] { 1, 1 } },
			{ NearRight, new[] { 1, 0 } },
			{ NearRightBottom, new[] { 1, -1 } },
			{ NearBottom, new[] { 0, -1 } },
			{ NearLeftBottom, new[] { -1, -1 } },
			{ NearLeft, new[] { -1, 0 } }
		};

		/// <summary>
		/// The neighbours that shape each corner of a bordered tile.
		/// </summary>
		public static readonly Dictionary<TileBorder, int[]> GroundBorderNears = new Dictionary<TileBorder, int[]>
		{
			{ TileBorder.LeftTop, new[] { NearLeft, NearLeftTop, NearTop } },
			{ TileBorder.LeftBottom, new[] { NearBottom, NearLeftBottom, NearLeft } },
			{ TileBorder.RightTop, new[] { NearTop, NearRightTop, NearRight } },
			{ TileBorder.RightBottom, new[] { NearRight, NearRightBottom, NearBottom } }
		};

		/// <summary>
		/// For each corner, the open-neighbour combinations that have a sprite, in the order of the
		/// corner's sprite array: outer corner, the two edges, the inner corner. A combination not
		/// listed draws no border.
		/// </summary>
		public static readonly Dictionary<TileBorder, int[]> GroundBorderMasks = new Dictionary<TileBorder, int[]>
		{
			{ TileBorder.LeftTop, new[] { NearLeft | NearLeftTop | NearTop, NearLeft | NearTop, NearLeft | NearLeftTop, NearLeftTop | NearTop, NearLeftTop, NearLeft, NearTop } },
			{ TileBorder.LeftBottom, new[] { NearBottom | NearLeftBottom | NearLeft, NearBottom | NearLeft, NearLeft | NearLeftBottom, NearLeftBottom | NearBottom, NearLeftBottom, NearLeft, NearBottom } },
			{ TileBorder.RightTop, new[] { NearTop | NearRightTop | NearRight, NearTop | NearRight, NearRight | NearRightTop, NearRightTop | NearTop, NearRightTop, NearRight, NearTop } },
			{ TileBorder.RightBottom, new[] { NearRight | NearRightBottom | NearBottom, NearRight | NearBottom, NearRight | NearRightBottom, NearRightBottom | NearBottom, NearRightBottom, NearRight, NearBottom } }
		};

		/// <summary>
		/// Waits until the condition has held for delay seconds in a row (unscaled time); a frame
		/// where it fails starts the count again.
		/// </summary>
		public static IEnumerator WaitFor(Func<bool> condition, float delay)
		{
			float time = 0f;
			while (true)
			{
				if (condition())
				{
					if (time >= delay)
					{
						yield break;
					}
					time += Time.unscaledDeltaTime;
				}
				else
				{
					time = 0f;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Rotates a vector around the z axis by angle degrees.
		/// </summary>
		public static Vector3 Rotate2DVec(Vector3 v, float angle)
		{
			float rad = angle * Mathf.Deg2Rad;
			float cos = Mathf.Cos(rad);
			float sin = Mathf.Sin(rad);
			return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
		}

		/// <summary>
		/// Adds a child object with a sprite renderer drawn at the given sorting order, in the
		/// parent's sorting layer.
		/// </summary>
		public static SpriteRenderer CreateChildSprite(Transform parent, string name, int sortingOrder)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = Vector3.zero;
			SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
			SpriteRenderer parentSr = parent.GetComponent<SpriteRenderer>();
			if (parentSr != null)
			{
				sr.sortingLayerName = parentSr.sortingLayerName;
			}
			sr.sortingOrder = sortingOrder;
			return sr;
		}

		public static Side MirrorSide(Side s)
		{
			switch (s)
			{
				case Side.Top: return Side.Bottom;
				case Side.Bottom: return Side.Top;
				case Side.Left: return Side.Right;
				case Side.Right: return Side.Left;
				case Side.TopLeft: return Side.BottomRight;
				case Side.TopRight: return Side.BottomLeft;
				case Side.BottomLeft: return Side.TopRight;
				case Side.BottomRight: return Side.TopLeft;
			}
			return Side.Null;
		}

		/// <summary>
		/// The horizontal part of a side: Left for TopLeft, Right for BottomRight.
		/// </summary>
		public static Side SideHorizontal(Side s)
		{
			switch (s)
			{
				case Side.Left:
				case Side.TopLeft:
				case Side.BottomLeft:
					return Side.Left;
				case Side.Right:
				case Side.TopRight:
				case Side.BottomRight:
					return Side.Right;
			}
			return Side.Null;
		}

		/// <summary>
		/// The vertical part of a side: Top for TopLeft, Bottom for BottomRight.
		/// </summary>
		public static Side SideVertical(Side s)
		{
			switch (s)
			{
				case Side.Top:
				case Side.TopLeft:
				case Side.TopRight:
					return Side.Top;
				case Side.Bottom:
				case Side.BottomLeft:
				case Side.BottomRight:
					return Side.Bottom;
			}
			return Side.Null;
		}

		/// <summary>
		/// The {dx, dy} offset of a side; y grows upward.
		/// </summary>
		public static int SideOffsetX(Side s)
		{
			Side h = SideHorizontal(s);
			return h == Side.Left ? -1 : (h == Side.Right ? 1 : 0);
		}

		public static int SideOffsetY(Side s)
		{
			Side v = SideVertical(s);
			return v == Side.Bottom ? -1 : (v == Side.Top ? 1 : 0);
		}
	}
}
