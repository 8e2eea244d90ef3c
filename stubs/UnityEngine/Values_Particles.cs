// Stand-in for UnityEngine's ParticleSystem and ParticleSystemRenderer: nothing is emitted or drawn; the modules keep
// their values, and the playing state follows Time (a system that does not loop stops once its duration and the
// particles' lifetime have passed).
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }

    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            private ParticleSystemCurveMode m_Mode;
            private float m_ConstantMin;
            private float m_ConstantMax;
            private float m_CurveMultiplier;
            private AnimationCurve m_CurveMin;
            private AnimationCurve m_CurveMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_ConstantMin = constant;
                m_ConstantMax = constant;
                m_CurveMultiplier = 1f;
                m_CurveMin = null;
                m_CurveMax = null;
            }
            public MinMaxCurve(float min, float max)
            {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_ConstantMin = min;
                m_ConstantMax = max;
                m_CurveMultiplier = 1f;
                m_CurveMin = null;
                m_CurveMax = null;
            }
            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                m_Mode = ParticleSystemCurveMode.Curve;
                m_ConstantMin = 0f;
                m_ConstantMax = 0f;
                m_CurveMultiplier = multiplier;
                m_CurveMin = null;
                m_CurveMax = curve;
            }

            public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            private ParticleSystemGradientMode m_Mode;
            private Color m_ColorMin;
            private Color m_ColorMax;

            public MinMaxGradient(Color color)
            {
                m_Mode = ParticleSystemGradientMode.Color;
                m_ColorMin = color;
                m_ColorMax = color;
            }
            public MinMaxGradient(Color min, Color max)
            {
                m_Mode = ParticleSystemGradientMode.TwoColors;
                m_ColorMin = min;
                m_ColorMax = max;
            }

            public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public Color color { get { return m_ColorMax; } set { m_ColorMax = value; } }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        [Serializable]
        internal sealed class Values
        {
            public float duration = 5f;
            public bool loop = true;
            public bool prewarm;
            public MinMaxCurve startDelay = 0f;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSpeed = 5f;
            public MinMaxCurve startSize = 1f;
            public MinMaxCurve startRotation = 0f;
            public MinMaxGradient startColor = Color.white;
            public MinMaxCurve gravityModifier = 0f;
            public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
            public float simulationSpeed = 1f;
            public bool playOnAwake = true;
            public int maxParticles = 1000;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public MinMaxCurve rateOverDistance = 0f;
            public bool colorOverLifetimeEnabled;
            public MinMaxGradient colorOverLifetime = Color.white;
            public bool shapeEnabled = true;
            public float shapeRadius = 1f;
            public float shapeAngle = 25f;
            public bool textureSheetEnabled;
        }

        public struct MainModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal MainModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            private Values V { get { return m_ParticleSystem.m_Values; } }

            public float duration { get { return V.duration; } set { V.duration = value; } }
            public bool loop { get { return V.loop; } set { V.loop = value; } }
            public MinMaxGradient startColor { get { return V.startColor; } set { V.startColor = value; } }
            public bool playOnAwake { get { return V.playOnAwake; } set { V.playOnAwake = value; } }
        }

        public struct EmissionModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal EmissionModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            private Values V { get { return m_ParticleSystem.m_Values; } }

            public bool enabled { get { return V.emissionEnabled; } set { V.emissionEnabled = value; } }
        }

        internal Values m_Values = new Values();

        // Running state (not copied by Instantiate): when Play was last called (on Time.time), whether it emits, whether
        // it is paused. Play On Awake starts it from its creation, once its values are known.
        [NonSerialized] private bool _awake;
        [NonSerialized] private float _createdAt;
        [NonSerialized] private bool _emitting;
        [NonSerialized] private bool _paused;
        [NonSerialized] private float _playStartTime;
        [NonSerialized] private float _stopTime = float.NegativeInfinity;
        [NonSerialized] private float _pausedElapsed;
        [NonSerialized] private int _particleCount;

        private void EnsureAwake()
        {
            if (_awake) return;
            _awake = true;
            if (m_Values.playOnAwake)
            {
                _emitting = true;
                _playStartTime = _createdAt;
            }
        }

        public ParticleSystem()
        {
            _createdAt = Time.time;
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        [Obsolete("duration property is deprecated. Use main.duration instead.")]
        public float duration { get { return m_Values.duration; } }
        [Obsolete("loop property is deprecated. Use main.loop instead.")]
        public bool loop { get { return m_Values.loop; } set { m_Values.loop = value; } }
        [Obsolete("startLifetime property is deprecated. Use main.startLifetime or main.startLifetimeMultiplier instead.")]
        public float startLifetime { get { return m_Values.startLifetime.constant; } set { m_Values.startLifetime = value; } }
        [Obsolete("startColor property is deprecated. Use main.startColor instead.")]
        public Color startColor { get { return m_Values.startColor.color; } set { m_Values.startColor = value; } }
        [Obsolete("startSize property is deprecated. Use main.startSize or main.startSizeMultiplier instead.")]
        public float startSize { get { return m_Values.startSize.constant; } set { m_Values.startSize = value; } }
        [Obsolete("startSpeed property is deprecated. Use main.startSpeed or main.startSpeedMultiplier instead.")]
        public float startSpeed { get { return m_Values.startSpeed.constant; } set { m_Values.startSpeed = value; } }
        [Obsolete("playOnAwake property is deprecated. Use main.playOnAwake instead.")]
        public bool playOnAwake { get { return m_Values.playOnAwake; } set { m_Values.playOnAwake = value; } }

        private float Elapsed
        {
            get { EnsureAwake(); return _paused ? _pausedElapsed : (Time.time - _playStartTime) * m_Values.simulationSpeed; }
        }

        private float Lifetime { get { return Math.Max(m_Values.startLifetime.constantMax, m_Values.startLifetime.constant); } }

        private bool EmittingNow
        {
            get { return _emitting && (m_Values.loop || Elapsed < m_Values.duration + m_Values.startDelay.constant); }
        }

        private bool HasLiveParticles
        {
            get
            {
                float end = _emitting ? m_Values.duration + m_Values.startDelay.constant : _stopTime - _playStartTime;
                return Elapsed < end + Lifetime;
            }
        }

        public float time
        {
            get { float e = Elapsed; return m_Values.loop ? (m_Values.duration > 0f ? e % m_Values.duration : 0f) : Math.Min(e, m_Values.duration); }
            set { _playStartTime = Time.time - value; _pausedElapsed = value; }
        }

        public bool isPlaying { get { EnsureAwake(); return !_paused && (EmittingNow || HasLiveParticles); } }
        public bool isStopped { get { EnsureAwake(); return !_paused && !EmittingNow && !HasLiveParticles; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            EnsureAwake();
            if (_paused)
            {
                _paused = false;
                _playStartTime = Time.time - _pausedElapsed / Math.Max(0.0001f, m_Values.simulationSpeed);
            }
            else if (!EmittingNow)
            {
                _playStartTime = Time.time;
                _particleCount = 0;
            }
            _emitting = true;
            if (withChildren) ForChildren(ps => ps.Play(false));
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            EnsureAwake();
            if (_emitting) _stopTime = _playStartTime + Math.Min(Elapsed, m_Values.loop ? float.MaxValue : m_Values.duration);
            _emitting = false;
            _paused = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
            {
                _particleCount = 0;
                _stopTime = float.NegativeInfinity;
            }
            if (withChildren) ForChildren(ps => ps.Stop(false, stopBehavior));
        }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            EnsureAwake();
            if (!_paused)
            {
                _pausedElapsed = Elapsed;
                _paused = true;
            }
            if (withChildren) ForChildren(ps => ps.Pause(false));
        }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            EnsureAwake();
            _particleCount = 0;
            _stopTime = float.NegativeInfinity;
            if (withChildren) ForChildren(ps => ps.Clear(false));
        }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            if (!isStopped) return true;
            if (!withChildren) return false;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (!ReferenceEquals(ps, this) && !ps.isStopped) return true;
            }
            return false;
        }

        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }
        // As in Unity, Simulate leaves the system paused at the simulated time.
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            EnsureAwake();
            // fixedTimeStep has no effect here beyond being passed to children: the elapsed time
            // is set straight to t, or has t added to it. Unity, when that flag is true, advances
            // the simulation in intervals of the fixed time step.
            _pausedElapsed = restart ? t : Elapsed + t;
            _playStartTime = Time.time - _pausedElapsed;
            _emitting = true;
            _paused = true;
            if (withChildren) ForChildren(ps => ps.Simulate(t, false, restart, fixedTimeStep));
        }

        private void ForChildren(Action<ParticleSystem> action)
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (!ReferenceEquals(ps, this)) action(ps);
            }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
    }
}
