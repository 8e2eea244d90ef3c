/*
 * Plays a chain-explosion text popup at pos, then destroys itself. The text comes from the Match3
 * localization key "BoomX" plus length, with a random gradient. It pops in, holds, then shrinks
 * and fades out.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIExplosionChainPopupTween : UIElementBaseAnimation
{
	public Vector3 pos;
	public int length;
	public float[] scales;
	public TMP_ColorGradient[] colors;

	private bool _animate = false;
	
	public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
	{
		_animate = true;

		TMP_Text txt = GetComponentInChildren<TMP_Text>();

		txt.text = Language.Get("BoomX" + length, "Match3");
		// Read before the colour is cleared, so the fade-in returns to the text's original colour.
		Color goal = txt.color;

		pos.z = 0;

		var randomColorIndex = Random.Range(0, colors.Length);
		txt.colorGradientPreset = colors[randomColorIndex];
		txt.color = Color.clear;
		transform.position = pos;
		transform.localScale = Vector3.one * 0.5f;
		var sequence = DOTween.Sequence();
		// scales needs an entry at index length; e.g. length 3 needs at least four entries.
		sequence.Append(transform.DOScale(scales[length], 0.1f));
		sequence.Join(txt.DOColor(goal, 0.1f));

		sequence.AppendInterval(0.5f);

		sequence.Append(transform.DOScale(0.9f, 0.2f));
		sequence.Join(txt.DOColor(Color.clear, 0.2f));

		// The sequence is 0.1 + 0.5 + 0.2 = 0.8 s long, so the object is destroyed as the fade
		// ends.
		Destroy(gameObject, sequence.Duration());
	}
	public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
	{
		Destroy(gameObject);
	}
	public override bool IsAnimationPlaying()
	{
		// Stays true from the first ShowElement until the object is destroyed.
		return _animate;
	}
}
