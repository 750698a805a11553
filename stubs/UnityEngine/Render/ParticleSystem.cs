// Stand-in for Unity's ParticleSystem (+ its modules as called), ParticleSystemRenderer (UnityEngine particle module) and
// UnityEngine.VFX.VisualEffect, written from the project's callers. Nothing is simulated: a system keeps its settings and
// counts as playing from Play until Stop, or, when not looping, until its duration plus particle lifetime has passed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin, constantMax, curveMultiplier;
            public AnimationCurve curveMin, curveMax;
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; curveMultiplier = 1f; curveMin = curveMax = null; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; curveMin = curveMax = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { mode = ParticleSystemCurveMode.Curve; constantMin = constantMax = 0f; curveMultiplier = multiplier; curveMin = null; curveMax = curve; }
            public float constant { get => constantMax; set { constantMax = value; constantMin = value; } }
            public AnimationCurve curve { get => curveMax; set => curveMax = value; }
            public float Evaluate(float time) => Evaluate(time, 1f);
            public float Evaluate(float time, float lerpFactor)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.Curve: return curveMax != null ? curveMax.Evaluate(time) * curveMultiplier : 0f;
                    case ParticleSystemCurveMode.TwoCurves: return Mathf.Lerp(curveMin?.Evaluate(time) ?? 0f, curveMax?.Evaluate(time) ?? 0f, lerpFactor) * curveMultiplier;
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(constantMin, constantMax, lerpFactor);
                    default: return constantMax;
                }
            }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color colorMin, colorMax;
            public Gradient gradientMin, gradientMax;
            public MinMaxGradient(Color color) { colorMin = colorMax = color; gradientMin = gradientMax = null; }
            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; gradientMin = gradientMax = null; }
            public MinMaxGradient(Gradient gradient) { colorMin = colorMax = Color.white; gradientMin = null; gradientMax = gradient; }
            public Color color { get => colorMax; set { colorMax = value; colorMin = value; } }
            public Gradient gradient { get => gradientMax; set => gradientMax = value; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        internal class Settings
        {
            public float duration = 5f, startDelay, simulationSpeed = 1f, gravityModifier;
            public bool loop = true, playOnAwake = true, prewarm;
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation = 0f;
            public MinMaxGradient startColor = Color.white;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f;
        }

        // Module views write through to the system, as Unity's module structs do.
        public struct MainModule
        {
            internal Settings s;
            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
            public bool prewarm { get => s.prewarm; set => s.prewarm = value; }
            /// <summary>
            /// Only the constant is kept for the start delay and gravity modifier in this stub, so
            /// a curve or two-constant value set here reads back as one constant (its maximum),
            /// whereas Unity keeps the full curve.
            /// </summary>
            public MinMaxCurve startDelay { get => s.startDelay; set => s.startDelay = value.constant; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
            public MinMaxCurve startSpeed { get => s.startSpeed; set => s.startSpeed = value; }
            public MinMaxCurve startSize { get => s.startSize; set => s.startSize = value; }
            public MinMaxCurve startRotation { get => s.startRotation; set => s.startRotation = value; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
            public MinMaxCurve gravityModifier { get => s.gravityModifier; set => s.gravityModifier = value.constant; }
            public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.simulationSpace; set => s.simulationSpace = value; }
            public ParticleSystemScalingMode scalingMode { get => s.scalingMode; set => s.scalingMode = value; }
        }

        public struct EmissionModule
        {
            internal Settings s;
            public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => s.rateOverTime.constant; set { var c = s.rateOverTime; c.constant = value; s.rateOverTime = c; } }
            public MinMaxCurve rateOverDistance { get => s.rateOverDistance; set => s.rateOverDistance = value; }
        }

        private readonly Settings m_Settings = new Settings();
        private bool m_Playing, m_Paused, m_Emitting;
        private float m_StartTime, m_PausedAt;
        private int m_Emitted;

        public MainModule main => new MainModule { s = m_Settings };
        public EmissionModule emission => new EmissionModule { s = m_Settings };
        public float duration => m_Settings.duration;
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }

        private float Elapsed => ((m_Paused ? m_PausedAt : Time.time) - m_StartTime) * m_Settings.simulationSpeed;

        public float time { get => m_Playing || m_Paused ? (m_Settings.loop ? Elapsed % System.Math.Max(0.0001f, m_Settings.duration) : System.Math.Min(Elapsed, m_Settings.duration)) : 0f; set => m_StartTime = Time.time - value; }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (!m_Settings.loop && Elapsed >= m_Settings.startDelay + m_Settings.duration + m_Settings.startLifetime.constantMax)
                    m_Playing = false;
                return m_Playing;
            }
        }
        public bool isEmitting => isPlaying && m_Emitting && (m_Settings.loop || Elapsed < m_Settings.startDelay + m_Settings.duration);
        public bool isStopped => !m_Playing && !m_Paused;
        public bool isPaused => m_Paused;
        /// <summary>
        /// The count grows only through Emit in this stub and nothing ages out, so 3 Emit(5) calls
        /// on a playing system read 15 (capped at maxParticles), whereas Unity's count follows the
        /// emission rate and particle lifetimes.
        /// </summary>
        public int particleCount => isPlaying || m_Paused ? System.Math.Min(m_Emitted, m_Settings.maxParticles) : 0;

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.m_Paused) { ps.m_Paused = false; ps.m_StartTime += Time.time - ps.m_PausedAt; }
                else if (!ps.isPlaying) { ps.m_Playing = true; ps.m_StartTime = Time.time; }
                ps.m_Playing = true;
                ps.m_Emitting = true;
            }
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.m_Emitting = false;
                ps.m_Playing = false;
                ps.m_Paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_Emitted = 0;
            }
        }

        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
                if (ps.m_Playing && !ps.m_Paused) { ps.m_Paused = true; ps.m_PausedAt = Time.time; }
        }

        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var ps in Systems(withChildren)) ps.m_Emitted = 0; }
        /// <summary>
        /// This only adds to a counter in this stub, whereas Unity spawns that many particles.
        /// </summary>
        public void Emit(int count) { m_Emitted += count; }
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.m_Paused = true;
                ps.m_PausedAt = Time.time;
                ps.m_StartTime = (restart ? Time.time : ps.m_StartTime) - t;
            }
        }
        public bool IsAlive() => IsAlive(true);
        /// <summary>
        /// This follows isPlaying in this stub, so a system reads as not alive right after Stop,
        /// whereas Unity keeps IsAlive true until the particles already emitted have died.
        /// </summary>
        public bool IsAlive(bool withChildren) { foreach (var ps in Systems(withChildren)) if (ps.isPlaying) return true; return false; }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; } = ParticleSystemRenderMode.Billboard;
        public Mesh mesh { get; set; }
        public Material trailMaterial { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public Vector3 pivot { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
    }
}

namespace UnityEngine.VFX
{
    // Stand-in for the Visual Effect Graph component: keeps exposed values and events, plays from Play to Stop.
    public class VisualEffect : Behaviour
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        private readonly List<string> m_Events = new List<string>();
        private bool m_Playing = true;

        public float playRate { get; set; } = 1f;
        public bool pause { get; set; }
        public uint startSeed { get; set; }
        public bool resetSeedOnPlay { get; set; } = true;
        /// <summary>
        /// Both values are fixed in this stub because nothing is simulated, whereas Unity reports
        /// the live particle count and whether the effect is culled.
        /// </summary>
        public int aliveParticleCount => 0;
        public bool culled => false;
        public IReadOnlyList<string> sentEvents => m_Events;
        public bool isPlaying => m_Playing && !pause && isActiveAndEnabled;

        public void Play() { m_Playing = true; m_Events.Add("OnPlay"); }
        public void Stop() { m_Playing = false; m_Events.Add("OnStop"); }
        public void Reinit() { m_Playing = true; }
        public void SendEvent(string eventName) { m_Events.Add(eventName); if (eventName == "OnPlay") m_Playing = true; if (eventName == "OnStop") m_Playing = false; }
        /// <summary>
        /// This does nothing in this stub, whereas Unity advances the effect by stepCount steps of
        /// stepDeltaTime.
        /// </summary>
        public void Simulate(float stepDeltaTime, uint stepCount = 1) { }

        public bool HasFloat(string name) => m_Values.TryGetValue(name, out var v) && v is float;
        public bool HasInt(string name) => m_Values.TryGetValue(name, out var v) && v is int;
        public bool HasBool(string name) => m_Values.TryGetValue(name, out var v) && v is bool;
        public bool HasVector3(string name) => m_Values.TryGetValue(name, out var v) && v is Vector3;
        public void SetFloat(string name, float f) => m_Values[name] = f;
        public float GetFloat(string name) => m_Values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInt(string name, int i) => m_Values[name] = i;
        public int GetInt(string name) => m_Values.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetBool(string name, bool b) => m_Values[name] = b;
        public bool GetBool(string name) => m_Values.TryGetValue(name, out var v) && v is bool b && b;
        public void SetVector2(string name, Vector2 v) => m_Values[name] = v;
        public void SetVector3(string name, Vector3 v) => m_Values[name] = v;
        public Vector3 GetVector3(string name) => m_Values.TryGetValue(name, out var v) && v is Vector3 x ? x : Vector3.zero;
        public void SetVector4(string name, Vector4 v) => m_Values[name] = v;
        public void SetTexture(string name, Texture t) => m_Values[name] = t;
        public void SetMesh(string name, Mesh m) => m_Values[name] = m;
        public void SetGradient(string name, Gradient g) => m_Values[name] = g;
        public void SetAnimationCurve(string name, AnimationCurve c) => m_Values[name] = c;
    }
}
