/*
 * Switches skins like the base, but skips a repeat of the same skin unless the transition is
 * FreeCustomization. It finishes running child tweens first, and leaves the previous skin's part
 * active so that its own transition can hide it.
 */
using UnityEngine;
using DG.Tweening;

public class BuildingSmartCustomizableGameObject : BuildingSmartGameObject {
	public string lastSkinName = string.Empty;
	public override void UpdateSkin(string skinName, BuildingTransitionType transitionType) {

		// lastSkinName starts empty, so the first call always goes through unless a skin's name is
		// empty.
		if(lastSkinName == skinName && transitionType != BuildingTransitionType.FreeCustomization) return;

		int childTransitionsCount = goTransitions.Length;
		for(int i = 0; i < childTransitionsCount; i++) {
			GameObject go = goTransitions[i];
			if(!go) continue;
			BuildingSkinChildItem bsci = go.GetComponent<BuildingSkinChildItem>();
			// Completing running tweens jumps them to their end state, so a new transition never
			// starts from a half-finished one.
			if(bsci && bsci.tween != null && bsci.tween.IsPlaying())
				bsci.tween.Complete();
		}

		int count = buildingSkinComponents.Length;
		for(int i = 0; i < count; i++) {
			BuildingSkinComponent component = buildingSkinComponents[i];
			if(component == null) continue;
			// Components are matched to the skin by their GameObject name.
			bool isCurrentSkin = skinName.Equals(component.name);
			component.SetSkin(isCurrentSkin, transitionType);
			if(isCurrentSkin) {
				BuildingSkinGameObject bsgo = component.GetComponent<BuildingSkinGameObject>();
				if(bsgo != null) {
					bsgo.UpdateByState(this.Parent.CurrentState);
				}
			} else if (component.name != lastSkinName) {
				component.gameObject.SetActive(isCurrentSkin);
			}
		}

		if(transitionType != BuildingTransitionType.None) AnimateBuildingTransition(transitionType, this.Parent.CurrentState, skinName);

		if(this._showIcons) UpdateIcon();
		lastSkinName = skinName;
	}
}
