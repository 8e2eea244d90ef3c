/*
 * Plays a UI sound set in the inspector. Every clipType except Custom goes to the AudioManager's
 * default sound for that type, while Custom uses the two name fields. Nothing plays when no
 * AudioManager exists.
 */
using UnityEngine;


public class AudioEmitter : MonoBehaviour
{
    public AudioClipType clipType;

    public string customClipContainerName;
    public string customClipName;

    public void PlayUISound()
    {
		if (!MonoSingleton<AudioManager>.HasInstance)
		{
			return;
		}

        if (clipType != AudioClipType.Custom)
			MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(clipType);
        else
			MonoSingleton<AudioManager>.Instance.PlayUISound(customClipContainerName, customClipName);
    }
}
