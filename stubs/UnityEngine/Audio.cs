// Stand-in for UnityEngine's audio: AudioSource (values kept; a clip "plays" on Time for its length, then isPlaying
// turns false; with no clip it ends at once), AudioClip, AudioListener, and UnityEngine.Audio's AudioMixer (SetFloat /
// GetFloat kept), AudioMixerGroup and AudioMixerSnapshot. Nothing is heard.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{

    public sealed class AudioClip : Object
    {
        // Kept in plain fields so the data may give a clip its length (samples at frequency).
        public int m_Samples;
        public int m_Channels = 1;
        public int m_Frequency = 44100;
        public bool m_Stream;
        private float[] _data;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = Math.Max(1, channels);
            clip.m_Frequency = Math.Max(1, frequency);
            clip.m_Stream = stream;
            return clip;
        }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
        public int samples { get { return m_Samples; } }

        /// <summary>
        /// No shown code ever assigns _data, so this stub always returns false and leaves the
        /// buffer untouched. Unity fills the buffer with the clip's samples, starting at
        /// offsetSamples.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (_data == null) return false;
            int n = Math.Min(data.Length, _data.Length - offsetSamples * m_Channels);
            if (n > 0) Array.Copy(_data, offsetSamples * m_Channels, data, 0, n);
            return true;
        }
    }

    public class AudioBehaviour : Behaviour
    {
    }

    public sealed class AudioSource : AudioBehaviour
    {
        private float _volume = 1f;
        private float _pitch = 1f;
        [NonSerialized] private bool _playing;
        [NonSerialized] private bool _paused;
        [NonSerialized] private float _startTime;
        [NonSerialized] private float _pausedAt;
        [NonSerialized] private float _oneShotEnd = float.NegativeInfinity;

        public AudioSource()
        {
            playOnAwake = true;
            priority = 128;
            maxDistance = 500f;
            minDistance = 1f;
        }

        public AudioClip clip { get; set; }
        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
        /// <summary>
        /// Unity clamps pitch to the range -3 to 3. This stub keeps any value, so Elapsed and the
        /// one-shot length can scale past what Unity would allow.
        /// </summary>
        public float pitch { get { return _pitch; } set { _pitch = value; } }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; }
        public int priority { get; set; }
        public float minDistance { get; set; }
        public float maxDistance { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        private float Elapsed
        {
            get { return (_paused ? _pausedAt : Time.time - _startTime) * Math.Abs(_pitch); }
        }

        public bool isPlaying
        {
            get
            {
                if (_paused) return false;
                if (Time.time < _oneShotEnd) return true;
                if (!_playing || ReferenceEquals(clip, null)) return false;
                return loop || Elapsed < clip.length;
            }
        }

        public float time
        {
            get
            {
                if (ReferenceEquals(clip, null) || !_playing) return 0f;
                float len = clip.length;
                if (len <= 0f) return 0f;
                float e = Elapsed;
                return loop ? e % len : Math.Min(e, len);
            }
            set
            {
                float t = _pitch != 0f ? value / Math.Abs(_pitch) : 0f;
                _startTime = Time.time - t;
                _pausedAt = t;
            }
        }

        public void Play()
        {
            _playing = true;
            _paused = false;
            _startTime = Time.time;
        }
        /// <summary>
        /// The delay is ignored and playback starts at once. Unity starts playback delay samples
        /// later, counted at 44.1 kHz.
        /// </summary>
        public void Play(ulong delay) { Play(); }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (ReferenceEquals(clip, null)) return;
            float end = Time.time + (_pitch != 0f ? clip.length / Math.Abs(_pitch) : 0f);
            if (end > _oneShotEnd) _oneShotEnd = end;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (_paused || !_playing) return;
            _pausedAt = Time.time - _startTime;
            _paused = true;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _startTime = Time.time - _pausedAt;
            _paused = false;
        }
    }

    public sealed class AudioListener : AudioBehaviour
    {
        private static float s_Volume = 1f;

        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        /// <summary>
        /// This stub accepts any name and always returns true. Unity returns false when no exposed
        /// parameter of that name exists on the mixer.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }

        /// <summary>
        /// Only names stored earlier through SetFloat are found here. Unity's GetFloat also reads
        /// exposed parameters that were never set by script.
        /// </summary>
        public bool GetFloat(string name, out float value)
        {
            return _floats.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; set; }

        // Nothing is heard; the mixer (when there is one) remembers the snapshot it moves to.
        public void TransitionTo(float timeToReach)
        {
            if (!ReferenceEquals(audioMixer, null)) audioMixer.currentSnapshot = this;
        }
    }
}
