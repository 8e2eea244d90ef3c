/*
 * Plays background music and named sound effects for the match-3 scene through one shared
 * instance. Awake stores the instance in main, splits the two AudioSources into music and effects,
 * and fills a static table that maps string keys to the clip arrays set in the inspector. The
 * static Shot-style methods look a key up in that table, pick a clip and play it on the effects
 * source. A repeating coroutine empties a list of recently played keys, so one sound is not
 * stacked within a 0.05-second window. Music can be switched, muted, or ducked to silence and back
 * by a coroutine whose handle and saved volume live on the instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Match3Engine
{
    /// <summary>
    /// Unity adds these components if they are missing, but Awake reads two AudioSources by index,
    /// so the object needs at least two of them. The first becomes music and the second effects.
    /// </summary>
    [RequireComponent(typeof(AudioListener))]
    [RequireComponent(typeof(AudioSource))]
    public class AudioAssistant : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. The static play methods read it without a null check, so they must not run
        /// before Awake. FadeMusic, SwitchSound and SwitchMusic test it first.
        /// </summary>
        public static AudioAssistant main;

        AudioSource music, sfx;
        /// <summary>
        /// Handle of the running fade, or null when no fade is in progress; FadeMusic uses it to
        /// decide whether to record a fresh target volume.
        /// </summary>
        Coroutine fadeMusicRoutine;
        /// <summary>
        /// Volume the fade returns to. It is captured only when no fade was running, so an
        /// interrupted fade never adopts a half-faded level as its target.
        /// </summary>
        float fadeMusicVolume;

        public AudioClip menuMusic;
        public AudioClip fieldMusic;

        /// <summary>
        /// Each array holds interchangeable variants of one sound. Awake registers it under a
        /// string key, and most play calls pick one variant at random.
        /// </summary>
        public AudioClip[] coinsAdd;
        public AudioClip[] jamBottom;
        public AudioClip[] chipHit;
        public AudioClip[] tileCharge;

        public AudioClip[] swapSuccess;
        public AudioClip[] swapFailed;
        public AudioClip[] createBomb;
        public AudioClip[] createRainbow;

        public AudioClip[] getCoin;
        public AudioClip[] matchFly;

        public AudioClip[] timeWarrning;

        public AudioClip[] youWin;
        public AudioClip[] youLose;

        public AudioClip[] moveendJingle;
        public AudioClip[] buy;

        public AudioClip[] flaskFill;
        public AudioClip[] tileFall;

        public AudioClip[] movesNo;
        public AudioClip[] jogurtSprawl;

        public AudioClip[] tileBarAdd;

        [Header("Crush sounds")]
        public AudioClip[] chipCrush;
        public AudioClip[] blockCrush;
        public AudioClip[] stoneCrush;
        public AudioClip[] iceCrush;
        public AudioClip[] ropeCrush;
        public AudioClip[] grassCrush;
        public AudioClip[] groundCrush;
        public AudioClip[] groundGoldCrush;
        public AudioClip[] siliconeCrush;
        public AudioClip[] parachuteCrush;

        public AudioClip[] rainbowCrush;
        public AudioClip[] rainbowCrushx2;

        public AudioClip[] bomb0Crush;
        public AudioClip[] bomb1Crush;
        public AudioClip[] bomb2Crush;
        public AudioClip[] bomb3Crush;

        [Header("Tap click sounds")]
        public AudioClip[] tapTiles;
        public AudioClip[] tapFreezedTiles;
        public AudioClip[] tapJellyTiles;
        public AudioClip[] tapStoneTiles;
        public AudioClip[] tapTiedTiles;

        public AudioClip[] tapOnConeTiles;
        public AudioClip[] tapLamp;

        public AudioClip[] tapGround;
        public AudioClip[] tapGroundGold;
        public AudioClip[] tapGrass;
        public AudioClip[] tapSilicone;
        public AudioClip[] tapParachute;
        public AudioClip[] tapBox;

        [Header("Rocket sounds")]
        public AudioClip[] rocketFly;
        public AudioClip[] rocketCrush;

        [Header("Uniqueo object sounds")]
        public AudioClip[] uniqueObjectAppear;
        public AudioClip[] fakeMoveSound;
        [Header("Effects sound")]

        public AudioClip[] corkSound;
        public AudioClip[] magnifierSound;
        public AudioClip[] levelCompleteSound;

        /// <summary>
        /// Maps sound keys to clip arrays. It is static, so it is shared by every instance and
        /// rebuilt by each Awake.
        /// </summary>
        static Dictionary<string, AudioClip[]> data = new Dictionary<string, AudioClip[]>();
        /// <summary>
        /// Keys already played in the current window; the buffered play methods skip any key found
        /// here. It is a list, so duplicate entries can occur.
        /// </summary>
        static List<string> mixBuffer = new List<string>();
        /// <summary>
        /// Window length in seconds. For example, five chip crushes requested within the same 0.05
        /// s produce one ChipCrush sound.
        /// </summary>
        static float mixBufferClearDelay = 0.05f;

        void Awake()
        {
            main = this;
            AudioSource[] sources = GetComponents<AudioSource>();
            music = sources[0];
            sfx = sources[1];

            // Clearing first lets a reloaded scene register its keys again, because Dictionary.Add
            // throws on a duplicate key. For the same reason the four Constants.BombCrushSounds
            // entries must differ from each other and from every literal key below.
            data.Clear();
            data.Add("CoinsAdd", coinsAdd);
            data.Add("RainbowCrush", rainbowCrush);
            data.Add("JamBottom", jamBottom);
            data.Add("ChipHit", chipHit);
            data.Add("ChipCrush", chipCrush);
            data.Add("BlockCrush", blockCrush);
            data.Add("StoneCrush", stoneCrush);
            data.Add("IceCrush", iceCrush);
            data.Add("RopeCrush", ropeCrush);
            data.Add("GrassCrush", grassCrush);
            data.Add("TileCharge", tileCharge);
            data.Add(Constants.BombCrushSounds[0], bomb0Crush);
            data.Add(Constants.BombCrushSounds[1], bomb1Crush);
            data.Add(Constants.BombCrushSounds[2], bomb2Crush);
            data.Add(Constants.BombCrushSounds[3], bomb3Crush);
            data.Add("SwapSuccess", swapSuccess);
            data.Add("SwapFailed", swapFailed);
            data.Add("CreateBomb", createBomb);
            data.Add("CreateRainbow", createRainbow);
            data.Add("GetCoin", getCoin);
            data.Add("MatchFly", matchFly);
            data.Add("TimeWarning", timeWarrning);
            data.Add("YouWin", youWin);
            data.Add("YouLose", youLose);
            data.Add("Buy", buy);
            data.Add("FlaskFill", flaskFill);
            data.Add("TapTiles", tapTiles);
            data.Add("TapFreezedTiles", tapFreezedTiles);
            data.Add("TapJellyTiles", tapJellyTiles);
            data.Add("TapStoneTiles", tapStoneTiles);
            data.Add("TapTiedTiles", tapTiedTiles);
            data.Add("RocketFly", rocketFly);
            data.Add("RocketCrush", rocketCrush);
            data.Add("UniqueObjectAppearSound", uniqueObjectAppear);
            data.Add("FakeMoveSound", fakeMoveSound);
            // Key casing varies (rainbowCrushx2, clickOnCone, tapBox), and some keys differ from
            // their fields, such as DirtCrush for groundCrush. Callers must pass the exact,
            // case-sensitive string.
            data.Add("rainbowCrushx2", rainbowCrushx2);
            data.Add("clickOnCone", tapOnConeTiles);
            data.Add("clickOnLamp", tapLamp);
            data.Add("CorkSound", corkSound);
            data.Add("DirtCrush", groundCrush);
            data.Add("DirtClick", tapGround);
            data.Add("GrassClick", tapGrass);
            data.Add("SiliconeClick", tapSilicone);
            data.Add("SiliconeCrush", siliconeCrush);
            data.Add("TapParachute", tapParachute);
            data.Add("ParachuteCrush", parachuteCrush);
            data.Add("tapBox", tapBox);
            data.Add("TileFall", tileFall);
            data.Add("MagnifierSound", magnifierSound);
            data.Add("MovesNo", movesNo);
            data.Add("JogurtSprawl", jogurtSprawl);
            data.Add("LevelComplete", levelCompleteSound);
            data.Add("DirtGoldClick", tapGroundGold);
            data.Add("DirtGoldCrush", groundGoldCrush);
            data.Add("MoveendJingle", moveendJingle);
            data.Add("TileBarAdd", tileBarAdd);

            // The clearing loop runs for the life of this component. Without it the buffer would
            // never empty, and each key would play only once.
            StartCoroutine(MixBufferRoutine());
        }

        private System.Collections.IEnumerator MixBufferRoutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(mixBufferClearDelay);
                mixBuffer.Clear();
            }
        }

        /// <summary>
        /// Unrecognised track names leave the clip null, so the source plays nothing.
        /// </summary>
        public void PlayMusic(string track)
        {
            AudioClip tempMusic = null;
            switch (track)
            {
                case "Menu":
                    tempMusic = main.menuMusic;
                    break;
                case "Field":
                    tempMusic = main.fieldMusic;
                    break;
            }

            music.clip = tempMusic;
            music.Play();

            // When music is switched off, the new clip is still assigned but paused at once, so
            // SwitchMusic(true) can start it later.
            if (music.mute)
            {
                music.Pause();
            }
        }

        /// <summary>
        /// Ducks the music to silence, holds it for muteDuration plus unmuteDelay seconds, then
        /// restores it. The call is skipped when there is no instance or the music is muted.
        /// </summary>
        public static void FadeMusic(float muteDuration, float muteSpeed = 0.5f, float unmuteSpeed = 0.5f, float unmuteDelay = 0f)
        {
            if (main && !main.music.mute)
            {
                // A second call during a fade restarts the fade from the current volume but keeps
                // the volume saved by the first call as its target.
                if (main.fadeMusicRoutine != null)
                {
                    main.StopCoroutine(main.fadeMusicRoutine);
                }
                else
                {
                    main.fadeMusicVolume = main.music.volume;
                }
                main.fadeMusicRoutine = main.StartCoroutine(main.FadeMusicRoutine(muteDuration, muteSpeed, unmuteSpeed, unmuteDelay));
            }
        }

        private System.Collections.IEnumerator FadeMusicRoutine(float muteDuration, float muteSpeed, float unmuteSpeed, float unmuteDelay)
        {
            float musicVolume = fadeMusicVolume;

            while (music.volume > 0)
            {
                // Volume falls by 1/muteSpeed per second, so muteSpeed is the time to fall from
                // full volume. Starting at 0.8 with muteSpeed 0.5, it reaches zero in about 0.4 s.
                music.volume -= Time.deltaTime / muteSpeed;
                yield return 0;
            }

            // Clamps the last step, which can overshoot below zero.
            music.volume = 0;
            yield return new WaitForSeconds(muteDuration + unmuteDelay);

            while (music.volume < musicVolume)
            {
                music.volume += Time.deltaTime / unmuteSpeed;
                yield return 0;
            }

            // Snaps to the exact saved level after the rise overshoots it. Clearing the handle
            // makes the next FadeMusic record a new target.
            music.volume = musicVolume;
            fadeMusicRoutine = null;
        }

        /// <summary>
        /// Plays only while a FieldCamera instance exists and reports the field as shown; otherwise
        /// the request is dropped.
        /// </summary>
        public static void ShotIfReady(string clip)
        {
            if (MonoSingleton<FieldCamera>.HasInstance && MonoSingleton<FieldCamera>.Instance.IsFieldShown)
            {
                Shot(clip);
            }
        }

        public static void Shot(string clip)
        {
            // A zero effects volume skips playback and leaves the buffer untouched. Muting the
            // source with SwitchSound does not take this path.
            if (main.sfx.volume == 0)
            {
                return;
            }

            // Unknown keys are ignored without any message.
            if (data.ContainsKey(clip))
            {
                if (!mixBuffer.Contains(clip))
                {
                    // An empty array returns before the key is buffered.
                    if (data[clip].Length == 0)
                    {
                        return;
                    }

                    mixBuffer.Add(clip);
                    // The int overload of Random.Range excludes its upper bound, so any index from
                    // 0 to Length-1 can be chosen.
                    AudioClip found = data[clip][Random.Range(0, data[clip].Length)];
                    main.sfx.PlayOneShot(found);
                }
            }
        }

        /// <summary>
        /// Chooses a variant by level instead of at random. Level 1 is index 0, and higher levels
        /// clamp to the last clip, so with three clips level 5 plays index 2. Levels below 1 play
        /// nothing.
        /// </summary>
        public static void ShotWithLevel(string clip, int level)
        {
            if (main.sfx.volume == 0)
            {
                return;
            }

            if (data.ContainsKey(clip))
            {
                if (!mixBuffer.Contains(clip))
                {
                    if (data[clip].Length == 0 || level < 1)
                    {
                        return;
                    }

                    mixBuffer.Add(clip);
                    AudioClip found = data[clip][Mathf.Min(level - 1, data[clip].Length - 1)];
                    main.sfx.PlayOneShot(found);
                }
            }
        }

        /// <summary>
        /// Plays a random variant and ducks the music for that clip's length, so the music comes
        /// back once the effect has had time to finish.
        /// </summary>
        public static void ShotWithFadeMusic(string clip, float muteSpeed = 0.5f, float unmuteSpeed = 0.5f, float unmuteDelay = 0f)
        {
            if (main.sfx.volume == 0)
            {
                return;
            }

            if (data.ContainsKey(clip))
            {
                if (!mixBuffer.Contains(clip))
                {
                    if (data[clip].Length == 0)
                    {
                        return;
                    }

                    mixBuffer.Add(clip);
                    AudioClip found = data[clip][Random.Range(0, data[clip].Length)];
                    main.sfx.PlayOneShot(found);
                    FadeMusic(found.length, muteSpeed, unmuteSpeed, unmuteDelay);
                }
            }
        }

        public static void Shot(string clip, float delay)
        {
            if (main.sfx.volume == 0)
            {
                return;
            }

            if (data.ContainsKey(clip))
            {
                if (!mixBuffer.Contains(clip))
                {
                    if (data[clip].Length == 0)
                    {
                        return;
                    }

                    // The key is buffered at request time, so the 0.05 s window runs from the
                    // call, not from when the delayed clip actually sounds.
                    mixBuffer.Add(clip);
                    main.PlayDelayed(data[clip][Random.Range(0, data[clip].Length)], delay);
                }
            }
        }

        /// <summary>
        /// Force play sounds, disregarding mixBuffer. Use manually only.
        /// </summary>
        public static void ShotForced(string clip, float delay)
        {
            if (main.sfx.volume == 0)
            {
                return;
            }

            if (data.ContainsKey(clip))
            {
                if (data[clip].Length == 0)
                {
                    return;
                }

                // The buffer is not checked here, but the key is still added, so buffered calls
                // for the same key in this window are skipped.
                mixBuffer.Add(clip);
                main.PlayDelayed(data[clip][Random.Range(0, data[clip].Length)], delay);
            }
        }

        void PlayDelayed(AudioClip clip, float delay)
        {
            StartCoroutine(PlayDelayedRoutine(clip, delay));
        }

        System.Collections.IEnumerator PlayDelayedRoutine(AudioClip clip, float delay)
        {
            yield return new WaitForSeconds(delay);

            sfx.PlayOneShot(clip);
        }

        /// <summary>
        /// Mutes or unmutes only the effects source. Shot still runs and buffers keys while muted,
        /// because it checks volume and not mute.
        /// </summary>
        public static void SwitchSound(bool enable)
        {
            if (main)
            {
                main.sfx.mute = !enable;
            }
        }

        /// <summary>
        /// Unlike SwitchSound, this also pauses the music when disabled and plays it when enabled,
        /// besides setting the mute flag that PlayMusic and FadeMusic read.
        /// </summary>
        public static void SwitchMusic(bool enable)
        {
            if (!main)
            {
                return;
            }

            main.music.mute = !enable;

            if (enable)
            {
                main.music.Play();
            }
            else
            {
                main.music.Pause();
            }
        }
    }
}
