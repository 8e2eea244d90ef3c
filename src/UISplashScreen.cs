/*
 * Plays a list of splash images one after another when the object starts. Each image fades in,
 * fires OnShow at full opacity, then fades out, with OnStart and OnEnd events around the fades. A
 * splash can swap its fade times for the platform it runs on. Start is a coroutine that yields
 * each splash's Show in turn, so the next splash begins only after the previous one has fired
 * OnEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISplashScreen : MonoBehaviour
{
    [Serializable]
    public class UISplash
    {
        [Serializable]
        public struct OvveridePlatformTime
        {
            public RuntimePlatform platform;
            public float fadeInDuration;
            public float fadeOutDuration;
            /// <summary>
            /// Overwrites both times only on a platform match and leaves them untouched otherwise.
            /// </summary>
            public void ConvertInTime(ref float inTime, ref float outTime, RuntimePlatform currentPlatform)
            {
                if (currentPlatform == platform)
                {
                    inTime = fadeInDuration;
                    outTime = fadeOutDuration;
                }
            }
        }

        public Image image;
        public float fadeInDuration;
        public float fadeOutDuration;
        public OvveridePlatformTime[] ovverideTimes;

        public UnityEvent OnStart;
        public UnityEvent OnShow;
        public UnityEvent OnEnd;

        public IEnumerator Show()
        {
            EventHelper.SafeCall(OnStart);
            float fadeIn = fadeInDuration;
            float fadeOut = fadeOutDuration;
            // Every entry is checked, so when two entries name the same platform the later one
            // wins.
            for (int i = 0; i < ovverideTimes.Length; i++)
            {
                ovverideTimes[i].ConvertInTime(ref fadeIn, ref fadeOut, Application.platform);
            }

            // A zero or negative duration skips the fade entirely, so OnShow then fires in the
            // same frame as OnStart.
            if (fadeIn > 0)
            {
                var fadeInTween = image.DOFade(1, fadeIn);
                // Polled once per frame until the tween stops playing.
                while (fadeInTween.IsPlaying())
                {
                    yield return null;
                }
            }

            EventHelper.SafeCall(OnShow);

            if (fadeOut > 0)
            {
                var fadeInTween = image.DOFade(0, fadeOut);
                while (fadeInTween.IsPlaying())
                {
                    yield return null;
                }
            }
            EventHelper.SafeCall(OnEnd);
        }
    }

    public List<UISplash> splashes;

    private IEnumerator Start()
    {
        for (int i = 0; i < splashes.Count; i++)
        {
            yield return splashes[i].Show();
        }
    }
}
