/*
 * Central audio singleton that owns the music, UI and scene AudioSources and the ambient players.
 * It switches them on or off from two PlayerPrefs flags and plays one-shot clips looked up by
 * name. Named clips come from AudioContainer assets loaded out of the "audio" asset bundle and
 * cached by container name, and the UI and scene paths share that cache. SwitchMusic and
 * SwitchSound save a setting and push it to the sources. UpdateAll reapplies both from storage.
 * Scene changes reported by SceneLoader stop the music in one scene and reapply the setting in
 * another.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manager for audio playback in game
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    public AudioSource gameMusic;
    public AudioSource uiAudioSource;
    public AudioSource sceneAudioSource;
    public AmbientSoundPlayerController ambientPlayers;

    /// <summary>
    /// Both flags start false, so a stored "on" setting takes effect through SwitchMusic or
    /// SwitchSound on the first UpdateAll.
    /// </summary>
    private bool _musicOn;
    private bool _soundOn;
    private AudioContainer uiAudioContainer;
    /// <summary>
    /// Only non-null containers are stored, so a container missing from the bundle is looked up
    /// again on every call.
    /// </summary>
    private Dictionary<string, AudioContainer> audioContainers = new Dictionary<string, AudioContainer>();

    private void Start()
    {
        // Subscribing here lets later scene loads stop or reapply music after the settings have
        // been applied once.
        SceneLoader.Instance.OnSceneChanged += SceneManager_activeSceneChanged;
        UpdateAll();
    }

    /// <summary>
    /// PlayerPrefs value 0, which GetInt also returns for a missing key, means not muted.
    /// </summary>
    public void UpdateAll()
    {
        SwitchMusic(PlayerPrefs.GetInt("PlayerPrefs.MuteMusic") == 0);
        // SwitchMusic does nothing when the value is unchanged, so the source is synced
        // explicitly; for example, a stored "off" with _musicOn already false still disables
        // gameMusic here.
        UpdateMusicPlayers();
        
        SwitchSound(PlayerPrefs.GetInt("PlayerPrefs.MuteSound") == 0);
        UpdateUISource();
        // The UI source and ambient players are synced even if SwitchSound saw no change.
        UpdateSoundSources();

    }

    /// <summary>
    /// play UI sound with default UI container
    /// </summary>
    public void PlayDefaultUISound(AudioClipType clipType)
    {
        // Stays empty for any enum value without a case below, and PlayUISound then skips playback
        // because it ignores an empty clip name.
        string clipName = string.Empty;
        switch (clipType)
        {
            case AudioClipType.None:
                return;
            case AudioClipType.DefaultButton:
                clipName = "ui_button";
                break;
            case AudioClipType.DefaultClick:
                clipName = "ui_click";
                break;
            case AudioClipType.DefaultCloseButton:
                clipName = "ui_window_close";
                break;
            case AudioClipType.DefaultWindowClose:
                clipName = "ui_window_out";
                break;
            case AudioClipType.DefaultWindowOpen:
                clipName = "ui_window_in";
                break;
            case AudioClipType.AppearObject:
                clipName = "appear_objects";
                break;
            case AudioClipType.AppearRoads:
                clipName = "appear_roads";
                break;
            case AudioClipType.ApprearPlants:
                clipName = "appear_plants";
                break;
            case AudioClipType.BoostUnlock:
                clipName = "ui_boost_unlock";
                break;
            case AudioClipType.Pages:
                clipName = "ui_pages";
                break;
            case AudioClipType.Tab:
                clipName = "ui_tab";
                break;
            case AudioClipType.BoxOpen:
                clipName = "box_open";
                break;
            case AudioClipType.MissionActive:
                clipName = "mission_active";
                break;
            case AudioClipType.RemoteClick:
                clipName = "remote_click";
                break;
        }

        PlayUISound("UiAudioContainer", clipName);
    }

    /// <summary>
    /// play UI sound from default UI container
    /// </summary>
    public void PlayDefaultUISound(string clipName)
    {
        PlayUISound("UiAudioContainer", clipName);
    }

    /// <summary>
    /// play sound sample from specified sound container (audio bundle container)
    /// </summary>
    public void PlaySceneSound(string audioContainerName, string clipName)
    {
        // Until the "audio" bundle reports as loaded, the call is dropped, not queued.
        if (!AssetBundlesLoader.Instance.IsAssetBundleLoaded("audio"))
            return;

        
        if (string.IsNullOrEmpty(audioContainerName) || string.IsNullOrEmpty(clipName))
            return;

        AudioContainer audioContainer;
        if (!audioContainers.TryGetValue(audioContainerName, out audioContainer))
        {
            // On a cache miss the container is loaded from the bundle; Unity's bool check treats a
            // missing or destroyed asset as false.
            audioContainer = AssetBundlesLoader.Instance.GetBundleAssetByName<AudioContainer>(
                "audio",
                audioContainerName);
            if (audioContainer)
                audioContainers.Add(audioContainerName, audioContainer);
        }
        

        if (!audioContainer)
            return;

        // The container maps the name to a clip and its own volume scale, which becomes the
        // PlayOneShot volume.
        var audioData = audioContainer.GetAudioData(clipName);
        PlaySceneSound(audioData.clip, audioData.volumeScale);
    }

    public void PlaySceneSound(AudioClip clip, float volumeScale = 1)
    {
        // A disabled source drops the call.
        if (sceneAudioSource.enabled)
            sceneAudioSource.PlayOneShot(clip, volumeScale);
    }

    public void PlayUISound(string audioContainerName, string clipName)
    {
        if (!AssetBundlesLoader.Instance.IsAssetBundleLoaded("audio"))
            return;

        // Only null is rejected here; an empty container name still goes through the cache and
        // bundle lookup.
        if (audioContainerName == null)
            return;

        AudioContainer audioContainer;
        if (!audioContainers.TryGetValue(audioContainerName, out audioContainer))
        {
            audioContainer = AssetBundlesLoader.Instance.GetBundleAssetByName<AudioContainer>(
                "audio",
                audioContainerName);
            if (audioContainer)
                audioContainers.Add(audioContainerName, audioContainer);
        }

        if (audioContainer && !string.IsNullOrEmpty(clipName))
        {
            var audioData = audioContainer.GetAudioData(clipName);
            PlayUISound(audioData.clip, audioData.volumeScale);
        }
    }

    public void PlayUISound(AudioClip clip, float volumeScale = 1)
    {
        // uiAudioSource.enabled follows the sound setting through UpdateUISource, so muted sound
        // silences UI clips here.
        if (uiAudioSource.enabled)
            uiAudioSource.PlayOneShot(clip, volumeScale);
    }


    /// <summary>
    /// Saves the setting only when it changes, stored as a mute flag (on → 0, off → 1). With
    /// fromMatch3 true the music source is left untouched.
    /// </summary>
    public void SwitchMusic(bool value, bool fromMatch3 = false)
    {
        if (_musicOn != value)
        {
            _musicOn = value;
            PlayerPrefs.SetInt("PlayerPrefs.MuteMusic", _musicOn ? 0 : 1);
            PlayerPrefs.Save();

            if (!fromMatch3)
            {
                UpdateMusicPlayers();
            }
        }
    }
    /// <summary>
    /// On a change the UI source is always updated; fromMatch3 true skips only the ambient players.
    /// </summary>
    public void SwitchSound(bool value, bool fromMatch3 = false)
    {
        if (_soundOn != value)
        {
            _soundOn = value;
            PlayerPrefs.SetInt("PlayerPrefs.MuteSound", _soundOn ? 0 : 1);
            PlayerPrefs.Save();

            UpdateUISource();

            if (!fromMatch3)
            {
                UpdateSoundSources();
            }
        }
    }

    public bool IsMusicOn()
    {
        return _musicOn;
    }

    public bool IsSoundOn()
    {
        return _soundOn;
    }

    /// <summary>
    /// Starts the track only if the source is enabled and not already playing, so reapplying the
    /// setting doesn't restart music midway.
    /// </summary>
    private void PlayMusic()
    {
        if (gameMusic.enabled)
        {
            if (!gameMusic.isPlaying)
            {
                gameMusic.Play();
            }
        }
    }

    private void StopMusic()
    {
        gameMusic.Stop();
    }

    private void UpdateMusicPlayers()
    {
        gameMusic.enabled = _musicOn;

        if (_musicOn)
        {
            PlayMusic();
        }
        else
        {
            StopMusic();
        }
    }

    private void UpdateUISource()
    {
        uiAudioSource.enabled = _soundOn;
    }

    private void UpdateSoundSources()
    {
        if (_soundOn)
        {
            ambientPlayers.PlayAmbient();
        }
        else
        {
            ambientPlayers.StopAmbient();
        }
    }

    /// <summary>
    /// Entering "Match3Scene" stops music without changing the setting; entering "CityMajor"
    /// reapplies it, restarting music if it is on.
    /// </summary>
    private void SceneManager_activeSceneChanged(string arg0, string arg1)
    {
        if ("Match3Scene".Equals(arg1))
        {
            StopMusic();
        }

        if ("CityMajor".Equals(arg1))
        {
            UpdateMusicPlayers();
        }
    }
}
