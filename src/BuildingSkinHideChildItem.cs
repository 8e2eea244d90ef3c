/*
 * Fades every sprite under this object, found lazily including inactive ones, by tweening one
 * shared Color after a delay. The object stays active for the tween, and OnComplete then sets it
 * to the requested state.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class BuildingSkinHideChildItem : BuildingSkinChildItem {
	public enum Visible {
		notVisible = 0,
		visible = 1
	}

	public bool dependentWithState;

	[SerializeField] private Color color = UnityEngine.Color.white;
	public Color Color {
		get {
			return color;
		}
		// Repaints only when the colour actually changes, so assigning the same value does
		// nothing.
		set {
			if(value != color) {
				color = value;
				OnColorChange();
			}
		}
	}
	public Visible alpha;

	[NonSerialized]
	private SpriteRenderer[] renderers;
	public SpriteRenderer[] Renderers {
		get {
			// The search includes inactive children and runs once. Sprites added later are not
			// picked up.
			if(renderers == null) {
				renderers = this.transform.GetComponentsInChildren<SpriteRenderer>(true);
			}
			return renderers;
		}
	}

	public float duration = 1f;
	public float delayDuration = 1f;
	public Ease ease = Ease.Linear;

	public override void SetSkin(bool value, BuildingTransitionType type) {
		_value = value;
		// Activated first, because sprites under an inactive object would not show the fade.
		this.gameObject.SetActive(true);
		int alp = (int)alpha;
		// When tied to state, hiding starts opaque white and fades to alpha 0. Showing starts at
		// transparent white and fades to 1. Otherwise alpha is the inspector choice.
		if(dependentWithState) {
			alp = !value ? (int)Visible.notVisible : (int)Visible.visible;
			Color = !value ? UnityEngine.Color.white : new Color(1f, 1f, 1f, 0);
		}

		// Forces a repaint, since the Color setter skips it when the value didn't change.
		OnColorChange();

		tween = DOTween.ToAlpha(new DG.Tweening.Core.DOGetter<Color>(() => Color),
			x => Color = x,
			alp, duration);
		tween.SetEase(ease);
		tween.SetDelay(delayDuration);
		tween.OnComplete(OnComplete);
		tween.Play();
	}

	void OnColorChange() {
		for(int i = 0; i < Renderers.Length; i++) {
			Renderers[i].color = this.color;
		}
	}

	public override void OnComplete () {
		this.gameObject.SetActive(_value);
	}
}
