/*
 * Editor-side water cell that, on destruction, removes its lazily cached Water component from the
 * shared list, clears the field's water flag at its slot, then reinitializes every remaining
 * water.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;

namespace Match3Engine.Creator
{
	public class CreatorWater : CreatorItem
	{
		private Water m_Water;
		public Water Water
		{
			get
			{
				if (m_Water == null)
				{
					m_Water = GetComponent<Water>();
				}
				return m_Water;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			FieldAssistant.main.allWaters.Remove(Water);
			FieldAssistant.main.field.water[Slot.Slot.x, Slot.Slot.y] = false;
			foreach (Water water in FieldAssistant.main.allWaters)
			{
				water.Initialize();
			}
		}
	}
}
