/*
 * Pairs a border object with the BorderType rule Slot.SetBorder uses.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
	[Serializable]
	public class SlotBorder
	{
		public GameObject border;

		public BorderType borderType;
	}
}
