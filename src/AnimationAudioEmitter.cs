/*
 * Plays a UI sound named by one string, as an animation event would pass it; it does nothing when
 * no AudioManager exists.
 */
using UnityEngine;


public class AnimationAudioEmitter : MonoBehaviour
{
    public void AnimationSound(string containerAndClip)
    {
		if (!MonoSingleton<AudioManager>.HasInstance)
		{
			return;
		}

        // Splits on space, comma or slash. "ui/click" gives container "ui" and clip "click"; a
        // string with no separator leaves no second element.
        string[] clipData = containerAndClip.Split(new char[] { ' ', ',', '\\', '/' });
		MonoSingleton<AudioManager>.Instance.PlayUISound(clipData[0], clipData[1]);
    }
}
