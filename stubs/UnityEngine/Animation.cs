// Stand-in for UnityEngine's animation: Animator (parameters kept; with no controller it is not initialized; the
// current state reports normalizedTime 1 once its clip's length has passed, at once when there is no clip, so code that
// waits on it goes on), AnimatorStateInfo, RuntimeAnimatorController, StateMachineBehaviour (the controller's behaviours,
// one copy per Animator, get OnStateEnter / OnStateExit on Play and OnStateUpdate on Animator.Update), and the legacy
// Animation / AnimationState / AnimationClip / AnimationEvent: a clip "plays" for its length on Time (a blank clip has
// length 0 and ends at once), queued clips follow, and clip events are sent to the object by name (SendMessage) as
// their time passes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Experimental.Director;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;

        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal int m_Name;
        internal int m_Path;
        internal int m_Tag;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;
        internal float m_SpeedMultiplier;
        internal bool m_Loop;

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_Name || hash == m_Path;
        }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
        public int fullPathHash { get { return m_FullPath; } }
        [Obsolete("Use AnimatorStateInfo.fullPathHash instead.")]
        public int nameHash { get { return m_Path; } }
        public int shortNameHash { get { return m_Name; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }
    }

    public class RuntimeAnimatorController : Object
    {
        // What the controller asset holds; the data may fill these (the stand-in has no state machine of its own).
        public AnimationClip[] m_AnimationClips = new AnimationClip[0];
        public AnimatorControllerParameter[] m_Parameters = new AnimatorControllerParameter[0];
        public StateMachineBehaviour[] m_Behaviours = new StateMachineBehaviour[0];

        public AnimationClip[] animationClips { get { return (AnimationClip[])m_AnimationClips.Clone(); } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
        private RuntimeAnimatorController _controller;
        [NonSerialized] private StateMachineBehaviour[] _behaviours;
        [NonSerialized] private RuntimeAnimatorController _behavioursFor;
        [NonSerialized] private int _stateHash;
        [NonSerialized] private bool _inState;
        [NonSerialized] private float _stateStartTime;
        [NonSerialized] private Playable _playable;

        public Animator()
        {
            speed = 1f;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return _controller; }
            set
            {
                _controller = value;
                _inState = false;
            }
        }

        // Each Animator gets its own copies of its controller's behaviours, as in Unity.
        private StateMachineBehaviour[] Behaviours
        {
            get
            {
                if (_behaviours == null || !ReferenceEquals(_behavioursFor, _controller))
                {
                    List<StateMachineBehaviour> copies = new List<StateMachineBehaviour>();
                    if (!ReferenceEquals(_controller, null) && _controller.m_Behaviours != null)
                    {
                        foreach (StateMachineBehaviour b in _controller.m_Behaviours)
                        {
                            if (!ReferenceEquals(b, null)) copies.Add(Instantiate(b));
                        }
                    }
                    _behaviours = copies.ToArray();
                    _behavioursFor = _controller;
                }
                return _behaviours;
            }
        }

        public float speed { get; set; }
        public bool applyRootMotion { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }

        // Unity initializes an Animator that has a controller once its object is active.
        public bool isInitialized
        {
            get { return !ReferenceEquals(_controller, null) && gameObject.activeInHierarchy; }
        }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                if (ReferenceEquals(_controller, null) || _controller.m_Parameters == null) return new AnimatorControllerParameter[0];
                return (AnimatorControllerParameter[])_controller.m_Parameters.Clone();
            }
        }
        /// <summary>
        /// A controller always gives 1 here, however many layers it has. Unity reports the
        /// controller's own layer count.
        /// </summary>
        public int layerCount { get { return ReferenceEquals(_controller, null) ? 0 : 1; } }

        public static int StringToHash(string name)
        {
            return (int)Crc32.Compute(name ?? string.Empty);
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        /// <summary>
        /// The damped overloads ignore dampTime and deltaTime and set the value at once. Unity
        /// instead moves the parameter toward the value over the damp time.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value); }
        /// <summary>
        /// Any id is stored, even one the controller has no parameter for. Unity logs a warning for
        /// an unknown parameter and keeps nothing.
        /// </summary>
        public void SetFloat(int id, float value) { _floats[id] = value; }
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { _floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return _floats.TryGetValue(id, out v) ? v : DefaultOf(id).defaultFloat; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { _ints[id] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return _bools.TryGetValue(id, out v) ? v : DefaultOf(id).defaultBool; }
        // With no transitions to consume them, triggers stay set until reset.
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { _triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { _triggers.Remove(id); }

        private AnimatorControllerParameter DefaultOf(int id)
        {
            foreach (AnimatorControllerParameter p in parameters)
            {
                if (p != null && p.nameHash == id) return p;
            }
            return new AnimatorControllerParameter();
        }

        // The state the code last played; its clip (if the controller names one) plays for its length, else it is done.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // The layer index is ignored, so every layer shows the one state that was last played.
            // All three hashes take the hash the state was played with, so IsName matches only
            // that string. In Unity, fullPathHash hashes the layer-qualified path, such as the
            // layer name, a dot, then the state name.
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_FullPath = _stateHash;
            info.m_Name = _stateHash;
            info.m_Path = _stateHash;
            info.m_Speed = 1f;
            info.m_SpeedMultiplier = speed;
            AnimationClip clip = ClipForState();
            float length = ReferenceEquals(clip, null) ? 0f : clip.length;
            info.m_Length = length;
            info.m_Loop = !ReferenceEquals(clip, null) && clip.isLooping;
            if (length <= 0f || !_inState) info.m_NormalizedTime = 1f;
            else info.m_NormalizedTime = (Time.time - _stateStartTime) * speed / length;
            return info;
        }

        private AnimationClip ClipForState()
        {
            if (ReferenceEquals(_controller, null) || _controller.m_AnimationClips == null) return null;
            foreach (AnimationClip clip in _controller.m_AnimationClips)
            {
                if (!ReferenceEquals(clip, null) && StringToHash(clip.name) == _stateHash) return clip;
            }
            return null;
        }

        public bool HasState(int layerIndex, int stateID)
        {
            // A state counts as present only when one of the controller's clips has a name with
            // this hash. The layer is ignored. Unity looks up the states of the given layer,
            // whatever their clips are named.
            if (ReferenceEquals(_controller, null) || _controller.m_AnimationClips == null) return false;
            foreach (AnimationClip clip in _controller.m_AnimationClips)
            {
                if (!ReferenceEquals(clip, null) && StringToHash(clip.name) == stateID) return true;
            }
            return false;
        }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            int layerIndex = layer < 0 ? 0 : layer;
            if (_inState)
            {
                AnimatorStateInfo old = GetCurrentAnimatorStateInfo(layerIndex);
                foreach (StateMachineBehaviour b in Behaviours) b.OnStateExit(this, old, layerIndex);
            }
            _stateHash = stateNameHash;
            _inState = true;
            _stateStartTime = Time.time;
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                AnimationClip clip = ClipForState();
                if (!ReferenceEquals(clip, null)) _stateStartTime -= normalizedTime * clip.length / Math.Max(0.0001f, speed);
            }
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(layerIndex);
            foreach (StateMachineBehaviour b in Behaviours) b.OnStateEnter(this, info, layerIndex);
        }

        // Experimental Director (5.6): the playable drives the Animator; it ends at its own duration.
        public void Play(Playable playable) { _playable = playable; }
        public void Stop() { _playable = new Playable(); }

        /// <summary>
        /// transitionDuration is ignored, and the state switches at once with the usual exit and
        /// enter callbacks. Unity blends from the old state to the new one over the duration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
        public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer) { Play(stateNameHash, layer); }

        // Runs the behaviours' OnStateUpdate once for the time given.
        public void Update(float deltaTime)
        {
            // The state's time still follows Time.time, not deltaTime, so this call does not move
            // normalizedTime. Unity's Animator.Update advances the animation by deltaTime.
            if (!_inState) return;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in Behaviours) b.OnStateUpdate(this, info, 0);
        }

        public void Rebind()
        {
            _floats.Clear();
            _ints.Clear();
            _bools.Clear();
            _triggers.Clear();
            _inState = false;
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (StateMachineBehaviour b in Behaviours)
            {
                T t = b as T;
                if (!ReferenceEquals(t, null)) return t;
            }
            return null;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> result = new List<T>();
            foreach (StateMachineBehaviour b in Behaviours)
            {
                T t = b as T;
                if (!ReferenceEquals(t, null)) result.Add(t);
            }
            return result.ToArray();
        }
    }

    public class Motion : Object
    {
        public bool isLooping { get { AnimationClip c = this as AnimationClip; return c != null && c.wrapMode == WrapMode.Loop; } }
    }

    [Serializable]
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;

        public AnimationEvent() { }
    }

    public sealed class AnimationClip : Motion
    {
        // The clip's length: the end of its curves (SetCurve) or what the data says.
        public float m_Length;
        public float m_FrameRate = 60f;
        public bool m_Legacy;
        public WrapMode m_WrapMode;
        public List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public AnimationClip() { }

        public float length { get { return m_Length; } }
        public bool legacy { get { return m_Legacy; } set { m_Legacy = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
        }

        // No curves are evaluated: sampling changes nothing.
        public void SampleAnimation(GameObject go, float time) { }
    }

    public sealed class AnimationState : TrackedReference
    {
        internal Animation m_Owner;
        internal float m_StartTime;
        internal float m_PausedTime;
        internal float m_LastEventTime;
        internal bool m_Playing;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_Owner = owner;
            this.clip = clip;
            this.name = name;
            speed = 1f;
            weight = 1f;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; }
        public int layer { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        private WrapMode EffectiveWrap
        {
            get { return wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode; }
        }

        internal bool Loops
        {
            get { WrapMode w = EffectiveWrap; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever; }
        }

        // Time into the clip (may run past its end for a clip that has ended).
        public float time
        {
            get
            {
                if (!enabled) return m_PausedTime;
                return Math.Max(0f, (Time.time - m_StartTime) * speed);
            }
            set
            {
                m_PausedTime = value;
                m_StartTime = Time.time - (speed != 0f ? value / speed : 0f);
                m_LastEventTime = value;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 1f; }
            set { time = value * length; }
        }

        internal bool IsPlayingNow
        {
            get
            {
                if (!m_Playing || !enabled) return false;
                if (Time.time < m_StartTime) return true;
                if (Loops) return true;
                return (Time.time - m_StartTime) * Math.Abs(speed) < length;
            }
        }
    }

    public class TrackedReference
    {
        public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        // The clips it holds, by name (what Unity serializes, so Instantiate copies them); play state lives in _states.
        private List<AnimationClip> m_Clips = new List<AnimationClip>();
        private List<string> m_ClipNames = new List<string>();
        [NonSerialized] private List<AnimationState> _states = new List<AnimationState>();
        private static readonly List<WeakReference> s_Playing = new List<WeakReference>();
        private static bool s_Hooked;

        public Animation()
        {
            playAutomatically = true;
        }

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] { get { return GetState(name); } }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in _states)
                {
                    if (s.IsPlayingNow) return true;
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = GetState(name);
            return s != null && s.IsPlayingNow;
        }

        private AnimationState GetState(string name)
        {
            if (name == null) return null;
            foreach (AnimationState s in _states)
            {
                if (s.name == name) return s;
            }
            AnimationClip source = null;
            int index = m_ClipNames.IndexOf(name);
            if (index >= 0) source = m_Clips[index];
            else if (!ReferenceEquals(clip, null) && clip.name == name) source = clip;
            else return null;
            AnimationState created = new AnimationState(this, source, name);
            _states.Add(created);
            return created;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_Clips.Add(clip);
            m_ClipNames.Add(newName);
        }
        /// <summary>
        /// The frame range and loop frame are ignored, and the whole clip is added under the new
        /// name. Unity adds a clip cut to those frames.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
        public void RemoveClip(string clipName)
        {
            for (int i = m_ClipNames.Count - 1; i >= 0; i--)
            {
                if (m_ClipNames[i] == clipName)
                {
                    m_ClipNames.RemoveAt(i);
                    m_Clips.RemoveAt(i);
                }
            }
            _states.RemoveAll(s => s.name == clipName);
        }
        public void RemoveClip(AnimationClip clip)
        {
            for (int i = m_Clips.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(m_Clips[i], clip))
                {
                    m_ClipNames.RemoveAt(i);
                    m_Clips.RemoveAt(i);
                }
            }
            _states.RemoveAll(s => ReferenceEquals(s.clip, clip));
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = GetState(name);
            return s != null ? s.clip : null;
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode)
        {
            if (ReferenceEquals(clip, null)) return false;
            return Play(clip.name, mode);
        }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = GetState(animation);
            if (s == null) return false;
            foreach (AnimationState other in _states)
            {
                if (!ReferenceEquals(other, s) && (mode == PlayMode.StopAll || other.layer == s.layer)) StopState(other);
            }
            StartState(s, Time.time);
            return true;
        }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            AnimationState s = GetState(animation);
            if (s == null) return null;
            float start = Time.time;
            if (queue == QueueMode.CompleteOthers)
            {
                foreach (AnimationState other in _states)
                {
                    if (other.IsPlayingNow && !other.Loops)
                    {
                        float end = other.m_StartTime + (other.speed != 0f ? other.length / Math.Abs(other.speed) : 0f);
                        if (end > start) start = end;
                    }
                }
            }
            // The queued play reuses the clip's own state and moves its start into the future. If
            // that clip is playing now, it stops counting as playing to its end and restarts at
            // the queued time. Unity plays a separate copy of the state instead.
            StartState(s, start);
            return s;
        }

        /// <summary>
        /// fadeLength is ignored. The clip plays at once and stops the others on its layer, where
        /// Unity fades them over that time.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public void Stop()
        {
            foreach (AnimationState s in _states) StopState(s);
        }
        public void Stop(string name)
        {
            AnimationState s = GetState(name);
            if (s != null) StopState(s);
        }
        // Nothing is drawn, so sampling changes nothing.
        public void Sample() { }

        public IEnumerator GetEnumerator()
        {
            foreach (string n in m_ClipNames) GetState(n);
            if (!ReferenceEquals(clip, null)) GetState(clip.name);
            return new List<AnimationState>(_states).GetEnumerator();
        }

        private void StartState(AnimationState s, float startTime)
        {
            s.m_StartTime = startTime;
            s.m_LastEventTime = -1f;
            s.m_Playing = true;
            s.enabled = true;
            Hook();
            lock (s_Playing) s_Playing.Add(new WeakReference(this));
        }

        private static void StopState(AnimationState s)
        {
            s.m_Playing = false;
            s.enabled = false;
            s.m_PausedTime = 0f;
        }

        private static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            StandIn.Runner.Updated += SendEvents;
            StandIn.Runner.Resetting += () => { lock (s_Playing) s_Playing.Clear(); };
        }

        // Each frame: the events of the clips that are playing, whose time has passed, are sent to the object.
        private static void SendEvents()
        {
            List<Animation> playing = new List<Animation>();
            lock (s_Playing)
            {
                for (int i = s_Playing.Count - 1; i >= 0; i--)
                {
                    Animation a = s_Playing[i].Target as Animation;
                    if (a == null || !a || !a.isPlaying && !a.HasPendingEvents()) s_Playing.RemoveAt(i);
                    else if (!playing.Contains(a)) playing.Add(a);
                }
            }
            foreach (Animation a in playing)
            {
                if (a && a.isActiveAndEnabled) a.SendDueEvents();
            }
        }

        private bool HasPendingEvents()
        {
            foreach (AnimationState s in _states)
            {
                if (s.m_Playing && s.clip != null && s.clip.m_Events.Count > 0 && s.m_LastEventTime < s.length) return true;
            }
            return false;
        }

        private void SendDueEvents()
        {
            foreach (AnimationState s in new List<AnimationState>(_states))
            {
                if (!s.m_Playing || s.clip == null || s.clip.m_Events.Count == 0) continue;
                if (Time.time < s.m_StartTime) continue;
                float now = s.time;
                if (!s.Loops) now = Math.Min(now, s.length);
                foreach (AnimationEvent e in s.clip.m_Events)
                {
                    float t = e.time;
                    bool due = s.Loops && s.length > 0f
                        ? Math.Floor((now - t) / s.length) > Math.Floor((s.m_LastEventTime - t) / s.length)
                        : t > s.m_LastEventTime && t <= now;
                    if (due && !string.IsNullOrEmpty(e.functionName)) SendEvent(e);
                }
                s.m_LastEventTime = now;
            }
        }

        private void SendEvent(AnimationEvent e)
        {
            // One argument is picked by which field is set, tested in this order. A handler that
            // takes the AnimationEvent itself, or a parameter of another type, does not get it
            // here. Unity picks the argument by the receiving method's parameter type.
            if (!string.IsNullOrEmpty(e.stringParameter)) gameObject.SendMessage(e.functionName, e.stringParameter, e.messageOptions);
            else if (!ReferenceEquals(e.objectReferenceParameter, null)) gameObject.SendMessage(e.functionName, e.objectReferenceParameter, e.messageOptions);
            else if (e.floatParameter != 0f) gameObject.SendMessage(e.functionName, e.floatParameter, e.messageOptions);
            else if (e.intParameter != 0) gameObject.SendMessage(e.functionName, e.intParameter, e.messageOptions);
            else gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
        }
    }

    internal static class Crc32
    {
        private static readonly uint[] s_Table = BuildTable();

        private static uint[] BuildTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        public static uint Compute(string text)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in bytes) crc = s_Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
