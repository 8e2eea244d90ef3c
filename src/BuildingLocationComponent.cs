/*
 * Tints a set of sprite renderers and generated meshes for a location skin. Each call first places
 * the colours at a starting value. DOTween then fades them, after delayDuration, toward toColor
 * and toMeshColor. Each colour property pushes every assignment to its targets, so each tween step
 * repaints all renderers or meshes.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Extends the base skin toggle with two colour channels, one for sprites and one for meshes.
/// </summary>
public class BuildingLocationComponent : BuildingSkinComponent {
	[SerializeField] private SpriteRenderer[] renderers;
	public SpriteRenderer[] Renderers { get { return renderers; } }
	private Color _currentColor;
	/// <summary>
	/// Assigning the property repaints every sprite renderer at once, and the tween relies on this.
	/// </summary>
	protected Color currentColor { get { return _currentColor; }
		set {
			_currentColor = value;
			OnColorChange();
		}
	}
	
	[SerializeField] private GeneratedMesh[] meshes;
	public GeneratedMesh[] Meshes { get { return meshes; } }
	private Color _currentMeshColor;
	protected Color currentMeshColor { get { return _currentMeshColor; }
		set {
			_currentMeshColor = value;
			OnMeshColorChange();
		}
	}

	/// <summary>
	/// Showing starts from these colours. Hiding starts at the to colours, so the later tween has
	/// nothing to change.
	/// </summary>
	public Color fromColor = new Color(0.4f, 0.4f, 0.4f, 1f);
	public Color toColor = Color.white;

	public Color fromMeshColor = new Color(0,0,0, 0.667f);
	public Color toMeshColor = new Color(0, 0, 0, 0);

	[Tooltip("Set the duration of animation")]
	public float duration = 1f;
	[Tooltip("Set the delay duration of animation")]
	public float delayDuration = 1f;

	public Ease ease = Ease.Linear;

	/// <summary>
	/// The base call flips value when revert is set, sets activity and calls OnComplete. The
	/// colours are then reset and both tweens start from the reset values.
	/// </summary>
	public override void SetSkin(bool value, BuildingTransitionType type) {
		base.SetSkin(value, type);
		if(value) {
			currentColor = fromColor;
			currentMeshColor = fromMeshColor;
		} else {
			currentColor = toColor;
			currentMeshColor = toMeshColor;
		}
		OnColorChange();
		OnMeshColorChange();
		// Each tween reads and writes through the property, so every step repaints via
		// OnColorChange.
		DG.Tweening.Core.TweenerCore<Color, Color, ColorOptions> tween1 = DG.Tweening.DOTween.To(() => currentColor, x => 
		currentColor = x, toColor, duration).SetEase(ease).SetDelay(delayDuration);
		tween1.Play();

		DG.Tweening.Core.TweenerCore<Color, Color, ColorOptions> tween2 = DG.Tweening.DOTween.To(() => currentMeshColor, x => 
		currentMeshColor = x, toMeshColor, duration).SetEase(ease).SetDelay(delayDuration);
		tween2.Play();

		// This sets activity from the unflipped value, which replaces what the base call set when
		// revert is on.
		this.gameObject.SetActive(value);
	}

	/// <summary>
	/// Applies the same start colours as SetSkin but starts no tweens, so the colours stay at from
	/// or to.
	/// </summary>
	public override void ForceSetSkin(bool value) {
		base.ForceSetSkin(value);
		if(value) {
			currentColor = fromColor;
			currentMeshColor = fromMeshColor;
		} else {
			currentColor = toColor;
			currentMeshColor = toMeshColor;
		}
		OnColorChange();
		OnMeshColorChange();
		this.gameObject.SetActive(value);
	}

	/// <summary>
	/// Null entries in the array are skipped rather than throwing.
	/// </summary>
	private void OnColorChange() {
		for(int i = 0, count = Renderers.Length; i < count; i++) {
			if(Renderers[i] != null)
				Renderers[i].color = currentColor;
		}
	}

	private void OnMeshColorChange() {
		for(int i = 0, count = Meshes.Length; i < count; i++) {
			if(Meshes[i] != null)
				Meshes[i].color = currentMeshColor;
		}
	}
}
