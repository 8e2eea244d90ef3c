/*
 * Shows sprites at once with full alpha, or fades them to transparent white before deactivating
 * the object. _value records the requested state, and OnComplete applies it as the active flag.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class BuildingSkinFadeComponent : BuildingSkinComponent {
	public GameObject[] renderers;
	public float duration = 0.5f;
	public Ease ease = Ease.Linear;
	private bool _value;
	/// <summary>
	/// Showing is routed through SetSkin so that the alpha snaps to 1. Hiding goes to the base,
	/// whose OnComplete call lands here and deactivates the object, revert or not.
	/// </summary>
	public override void ForceSetSkin(bool value) {
		_value = value;
		if(value) {
			SetSkin(value, BuildingTransitionType.None);
			return;
		}
		base.ForceSetSkin(value);
	}
	public override void SetSkin(bool value, BuildingTransitionType type) {
		_value = value;
		if(value) {
			for(int i = 0; i < renderers.Length; i++) {
				SpriteRenderer shown = renderers[i].GetComponent<SpriteRenderer>();
				// Kills any running fade on this renderer, since fades use the renderer as their
				// tween target. A show then isn't overwritten by an earlier hide.
				shown.DOKill();
				Color opaque = shown.color;
				opaque.a = 1;
				shown.color = opaque;
			}
			OnComplete();
			return;
		}

		// The target is white with alpha 0, so the RGB also drifts to white during the fade.
		Color col = new Color(1,1,1,0);
		for(int i = 0; i < renderers.Length; i++) {
			SpriteRenderer render = renderers[i].GetComponent<SpriteRenderer>();
			TweenerCore<Color, Color, ColorOptions> tween = DOTween.To(() => render.color, x => render.color = x, col, duration).SetEase(ease).SetTarget(render);
			// All fades share one duration, so only the first one reports completion. With no
			// renderers, OnComplete never runs and the object keeps its state.
			if(i == 0)
				tween.OnComplete(OnComplete);
			tween.Play();
		}
	}

	public override void OnComplete()
	{
		this.gameObject.SetActive(_value);
	}

	[ContextMenu("FindAllSpriteRenderers")]
	protected void FindAllSpriteRenderers() {
	}
}
