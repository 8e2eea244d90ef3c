/*
 * Squashes the object vertically and back on click, using a two-step DOTween sequence.
 */
using UnityEngine;
using DG.Tweening;

public class DefaultBuildingTweenAnimation : BuildingAnimation
{
	public float animDuration = 0.15f;
	public float minScale = 0.94f;
	private float _endAnimTime;

	// Use this for initialization
	public void Start ()
	{
		DG.Tweening.DOTween.Init ();
	}

	public override void AnimateClick()
	{
		Debug.Log (transform);
		// Blocks a new click until both halves are done. With 0.15 seconds per half, that is 0.3
		// seconds.
		if (_endAnimTime < Time.time) {
			float startAnimScaleY = transform.localScale.y;
			_endAnimTime = Time.time + 2 * animDuration;
			// The y scale is taken once before the sequence, so the object returns to it rather
			// than to a mid-squash value.
			Sequence seq = DOTween.Sequence ()
				.Append (transform.DOScale (new Vector3 (transform.localScale.x, startAnimScaleY * minScale, transform.localScale.z), animDuration))
				.Append (transform.DOScale (new Vector3 (transform.localScale.x, startAnimScaleY, transform.localScale.z), animDuration));
		}
	}
}
