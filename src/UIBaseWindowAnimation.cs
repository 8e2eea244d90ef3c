/*
 * Base of the components that animate a window opening and closing. UIBaseWindow finds one on its
 * own GameObject, starts it when the window opens or closes, calls UpdateAnimation each frame while
 * IsAnimationPlaying is true, and ends the transition when it turns false. ShowImmediately and
 * HideImmediately jump to the end state without animating. The open and close sounds are the
 * default window sounds unless set otherwise.
 */
using UnityEngine;

public abstract class UIBaseWindowAnimation : MonoBehaviour
{
	public AudioClipType openAudio = AudioClipType.DefaultWindowOpen;

	public AudioClipType closeAudio = AudioClipType.DefaultWindowClose;

	public abstract bool IsAnimationPlaying();

	public abstract void PlayOpenAnimation();

	public abstract void PlayCloseAnimation();

	public abstract void UpdateAnimation();

	public abstract void HideImmediately();

	public abstract void ShowImmediately();

	public abstract void StopAnimation();

	protected void PlayOpenAudio()
	{
		PlayAudio(openAudio);
	}

	protected void PlayCloseAudio()
	{
		PlayAudio(closeAudio);
	}

	private static void PlayAudio(AudioClipType clipType)
	{
		// No sound without an AudioManager; a window animation never creates one.
		if (clipType == AudioClipType.None || !MonoSingleton<AudioManager>.HasInstance)
		{
			return;
		}

		MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(clipType);
	}
}
