// Stand-in for UnityEngine's audio: AudioSource (values kept; a clip "plays" on Time for its length, then isPlaying
// turns false; with no clip it ends at once), AudioClip, AudioListener, and UnityEngine.Audio's AudioMixer,
// AudioMixerGroup and AudioMixerSnapshot (values kept, nothing is heard).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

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
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        public bool preloadAudioData { get { return true; } }
        public bool loadInBackground { get { return false; } }
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }

        public bool GetData(float[] data, int offsetSamples)
        {
            if (_data == null) return false;
            int n = Math.Min(data.Length, _data.Length - offsetSamples * m_Channels);
            if (n > 0) Array.Copy(_data, offsetSamples * m_Channels, data, 0, n);
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (_data == null) _data = new float[m_Samples * m_Channels];
            int n = Math.Min(data.Length, _data.Length - offsetSamples * m_Channels);
            if (n > 0) Array.Copy(data, 0, _data, offsetSamples * m_Channels, n);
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
        public float pitch { get { return _pitch; } set { _pitch = value; } }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public int priority { get; set; }
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; }
        public float spread { get; set; }
        public float minDistance { get; set; }
        public float maxDistance { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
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

        public int timeSamples
        {
            get { return ReferenceEquals(clip, null) ? 0 : (int)(time * clip.frequency); }
            set { if (!ReferenceEquals(clip, null)) time = (float)value / clip.frequency; }
        }

        public void Play()
        {
            _playing = true;
            _paused = false;
            _startTime = Time.time;
        }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay)
        {
            Play();
            _startTime = Time.time + delay;
        }
        public void PlayScheduled(double time) { Play(); }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (ReferenceEquals(clip, null)) return;
            float end = Time.time + (_pitch != 0f ? clip.length / Math.Abs(_pitch) : 0f);
            if (end > _oneShotEnd) _oneShotEnd = end;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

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

        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
    }

    public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }

    public sealed class AudioListener : AudioBehaviour
    {
        private static float s_Volume = 1f;

        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
        public static bool pause { get; set; }
        public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
    }
}

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        internal readonly List<AudioMixerSnapshot> m_Snapshots = new List<AudioMixerSnapshot>();
        internal readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _floats.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name) { return _floats.Remove(name); }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            foreach (AudioMixerSnapshot s in m_Snapshots)
            {
                if (s.name == name) return s;
            }
            return null;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            List<AudioMixerGroup> result = new List<AudioMixerGroup>();
            foreach (AudioMixerGroup g in m_Groups)
            {
                if (string.IsNullOrEmpty(subPath) || (g.name ?? string.Empty).Contains(subPath)) result.Add(g);
            }
            return result.ToArray();
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            float best = float.NegativeInfinity;
            for (int i = 0; i < snapshots.Length && i < weights.Length; i++)
            {
                if (weights[i] > best)
                {
                    best = weights[i];
                    currentSnapshot = snapshots[i];
                }
            }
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
