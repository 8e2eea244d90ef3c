/*
 * Plays the enum-chosen default UI clip, or, when clipType is None, a named clip from a named
 * container on the scene source.
 */
using UnityEngine;
using UnityEngine.Events;


public class BuildingAudioTransition : BuildingTransitionAnimation
{
    public AudioClipType clipType;
    public string customClipContainerName;
    public string customClipName;

    public override void PlayAnimation()
    {
        if (!AudioManager.HasInstance)
            return;

        if (clipType == AudioClipType.None)
        {
            AudioManager.Instance.PlaySceneSound(customClipContainerName, customClipName);
            return;
        }

        AudioManager.Instance.PlayDefaultUISound(clipType);

    }
}
