/*
 * Settings asset holding the list of FUE items, searched by level, match3 type and key.
 */
namespace Match3Engine.NewFUE {
	using System.Collections.Generic;
	using UnityEngine;

	[CreateAssetMenu(menuName = "Settings/FUE/FUESettings")]
	public class FUESettings : ScriptableObject {
		public bool disableFUE;
		public string trackAdjust;

		[HideInInspector]
		public List<FUEItem> settings = new List<FUEItem>();

		public bool DisableFUE {
			get {
				return false;
			}
		}

		/// <summary>
		/// Returns the first item that has any step matching all three values, or null when none
		/// does.
		/// </summary>
		public FUEItem GetFUE(int level, Match3Type match3Type, string match3Key) {
			return settings.Find(x =>
				x.steps.Find(y =>
					y.condition.match3Level == level &&
					y.condition.match3Type == match3Type &&
					y.condition.match3TypeKey == match3Key) != null);
		}
	}
}
