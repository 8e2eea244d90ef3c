/*
 * Asset holding the list of FUE actions for one mechanic, created from the asset menu.
 */
namespace Match3Engine.NewFUE {
	using System.Collections.Generic;
	using UnityEngine;

	[CreateAssetMenu(menuName = "FUE/Create mechanic")]
	public class FUEMechanic : ScriptableObject {
		[HideInInspector]
		public List<FUEAction> actions = new List<FUEAction>();
	}
}
