/*
 * Node holding a FUE key and per-level entries, each pairing a mechanic with a level condition;
 * FUEAttribute holds two group name strings.
 */
namespace Match3Engine.NewFUE {
	using Assets.Scripts.Cutscene;
	using System;
	using System.Collections.Generic;

	public class FUEAttribute {
		public const string CONDITION = "Condition";
		public const string ACTION = "Action";
	}

	public class FUEItem : Node {
		[Serializable]
		public class FUELevel {
			public FUEMechanic mechanic;
			public LevelCondition condition;
		}

		public string key;
		public List<FUELevel> steps = new List<FUELevel>(); 

		/// <summary>
		/// Returns the mechanic of the first entry matching type and key; the level is not
		/// compared.
		/// </summary>
		public FUEMechanic GetMechanic(Match3Type match3Type, string match3TypeKey) {
			return steps.Find(x => x.condition.match3Type == match3Type && x.condition.match3TypeKey == match3TypeKey).mechanic;
		}
	}
}
