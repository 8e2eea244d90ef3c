/*
 * Full-screen fade used around scene loads. The manager placed in the scene registers itself as
 * Instance (null when the scene has none). Fade(true, d) brings fadeImage to opaque over d
 * seconds, covering the screen; Fade(false, d) clears it again and hides the image at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeManager : MonoBehaviour
{
	public static FadeManager Instance { get; private set; }

	public Image fadeImage;

	private Coroutine _fadeCoroutine;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void Fade(bool fadeIn, float duration)
	{
		if (fadeImage == null)
		{
			return;
		}

		if (_fadeCoroutine != null)
		{
			StopCoroutine(_fadeCoroutine);
		}

		_fadeCoroutine = StartCoroutine(FadeCoroutine(fadeIn ? 1f : 0f, duration));
	}

	private IEnumerator FadeCoroutine(float targetAlpha, float duration)
	{
		fadeImage.gameObject.SetActive(true);
		Color color = fadeImage.color;
		float startAlpha = color.a;
		float time = 0f;
		while (time < duration)
		{
			time += Time.unscaledDeltaTime;
			color.a = Mathf.Lerp(startAlpha, targetAlpha, Mathf.Clamp01(time / duration));
			fadeImage.color = color;
			yield return null;
		}

		color.a = targetAlpha;
		fadeImage.color = color;
		if (targetAlpha <= 0f)
		{
			fadeImage.gameObject.SetActive(false);
		}
		_fadeCoroutine = null;
	}
}
