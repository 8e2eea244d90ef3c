/*
 * Sends the new skin to each skin component, matched by GameObject name. Components are animated
 * when a transition type is given and set instantly when it is None. The matching skin is then
 * synced to the parent's state.
 */
using UnityEngine;

public class BuildingSmartGameObject : BuildingGameObject {
	public BuildingSkinComponent[] buildingSkinComponents;
	public override void UpdateSkin(string skinName, BuildingTransitionType transitionType) {

		foreach(BuildingSkinComponent component in buildingSkinComponents) {
			if(component == null) continue;
			bool isCurrentSkin = skinName.Equals(component.name);

			// None means no animation, so parts switch instantly through ForceSetSkin.
			if(transitionType != BuildingTransitionType.None) {
				component.SetSkin(isCurrentSkin, transitionType);
			} else {
				component.ForceSetSkin(isCurrentSkin);
			}

			// Only the matching component is updated with the parent's current state.
			if(isCurrentSkin) {
				BuildingSkinGameObject bsgo = component.GetComponent<BuildingSkinGameObject>();
				if(bsgo != null) {
					bsgo.UpdateByState(this.Parent.CurrentState);
				}
			}
		}

		if(transitionType != BuildingTransitionType.None) AnimateBuildingTransition(transitionType, this.Parent.CurrentState, skinName);

		if(this._showIcons) UpdateIcon();
	}
}
