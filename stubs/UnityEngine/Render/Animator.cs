// Stand-in for Unity's Animator, Animation, AnimatorStateInfo, AnimatorClipInfo, RuntimeAnimatorController and
// AnimationClip (UnityEngine animation module), written from the project's callers. The Animator records the state it
// is told to play; the state's time follows the simulated Time while the Animator is enabled (times speed), and a state
// counts as finished once its length (its clip's length, 0 s unless set) has passed. What the controller's clips would
// give, a state's length and its animation events, is declared as data on the component (m_States); as the played
// state's time passes an event's time, frame by frame, the event is sent to the GameObject (SendMessage), as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool isLooping { get; set; }
        public bool legacy { get; set; }
        public AnimationClip() { }
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] private AnimationClip[] m_Clips = new AnimationClip[0];
        public AnimationClip[] animationClips { get => (AnimationClip[])m_Clips.Clone(); set => m_Clips = value != null ? (AnimationClip[])value.Clone() : new AnimationClip[0]; }
        public RuntimeAnimatorController() { }

        internal AnimationClip FindClip(string stateName)
        {
            foreach (var c in m_Clips) if (c != null && c.name == stateName) return c;
            return null;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime, m_Length, m_Speed;
        internal bool m_Loop;

        public bool IsName(string name) => m_Name != null && (m_Name == name || m_Name.EndsWith("." + name, StringComparison.Ordinal));
        public int fullPathHash => Animator.StringToHash(m_Name ?? "");
        /// <summary>
        /// The short name hash here hashes the whole stored name, as fullPathHash does; Unity
        /// hashes the state name without its layer path, so the two differ there.
        /// </summary>
        public int shortNameHash => Animator.StringToHash(m_Name ?? "");
        public int nameHash => fullPathHash;
        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public float speed => m_Speed;
        public float speedMultiplier => 1f;
        public bool loop => m_Loop;
        /// <summary>
        /// Always false in this stub; Unity compares the tag set on the state.
        /// </summary>
        public bool IsTag(string tag) => false;
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        public AnimationClip clip => m_Clip;
        /// <summary>
        /// Always 1 here; Unity gives the clip's blend weight within the state.
        /// </summary>
        public float weight => 1f;
    }

    [Serializable]
    public class AnimatorStateClip
    {
        public string state;
        public float length;
        public List<AnimatorStateEvent> events = new List<AnimatorStateEvent>();
    }

    // One parameter is given, as the receiving method takes it.
    [Serializable]
    public class AnimatorStateEvent
    {
        public float time;
        public string functionName, stringParameter;
        public int? intParameter;
        public float? floatParameter;
    }

    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public class Animator : Behaviour
    {
        private class LayerState
        {
            public string Name;
            public float Time;          // seconds into the state
            public float StartNormalized; // normalized time the state was started at
            public float Weight = 1f;
            public float Fired;         // the time up to which its events have been sent
        }

        [SerializeField] private List<AnimatorStateClip> m_States = new List<AnimatorStateClip>();
        private static readonly List<Animator> s_WithEvents = new List<Animator>();
        static Animator() => EngineLoop.AddHook(LoopPhase.Update, () =>
        {
            s_WithEvents.RemoveAll(a => !a);
            foreach (var a in s_WithEvents.ToArray()) a.SendEvents();
        });

        private void SendEvents()
        {
            Sync();
            foreach (var s in new List<LayerState>(m_Layers.Values))
            {
                float from = s.Fired;
                s.Fired = s.Time;
                foreach (var e in m_States.Find(c => c.state == s.Name)?.events ?? new List<AnimatorStateEvent>())
                    if (e.time >= from && e.time < s.Time)
                        gameObject.SendMessage(e.functionName, (object)e.stringParameter ?? e.floatParameter ?? (object)e.intParameter);
            }
        }

        [SerializeField] private RuntimeAnimatorController m_Controller;
        private readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();
        private readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        private float m_LastSync = -1f;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool keepAnimatorStateOnDisable { get; set; }
        public Avatar avatar { get; set; }
        /// <summary>
        /// Counts the layers used so far here, not the controller's layers as Unity does; layer 3
        /// set alone gives 4.
        /// </summary>
        public int layerCount => Math.Max(1, m_Layers.Count == 0 ? 1 : MaxLayer() + 1);
        public bool isInitialized => m_Controller != null;
        public bool hasBoundPlayables => m_Controller != null;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                lock (s_HashNames) s_HashNames[h] = name ?? "";
                return h;
            }
        }

        private int MaxLayer() { int m = 0; foreach (var k in m_Layers.Keys) m = Math.Max(m, k); return m; }

        // Moves every state's time on by the simulated time passed since the last look, when enabled.
        private void Sync()
        {
            float now = Time.time;
            if (m_LastSync >= 0f && isActiveAndEnabled)
            {
                float dt = (now - m_LastSync) * speed;
                if (dt != 0f) foreach (var s in m_Layers.Values) s.Time += dt;
            }
            m_LastSync = now;
        }

        private float LengthOf(string state)
        {
            var clip = m_Controller != null && state != null ? m_Controller.FindClip(state) : null;
            return clip != null ? clip.length : m_States.Find(c => c.state == state)?.length ?? 0f;
        }

        private LayerState Layer(int layer)
        {
            if (layer < 0) layer = 0;
            if (!m_Layers.TryGetValue(layer, out var s)) m_Layers[layer] = s = new LayerState();
            return s;
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Sync();
            var s = Layer(layer);
            bool same = s.Name == stateName;
            s.Name = stateName;
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                s.Fired = s.Time = normalizedTime * LengthOf(stateName);
                s.StartNormalized = normalizedTime;
            }
            else if (!same)
            {
                s.Fired = s.Time = 0f;
                s.StartNormalized = 0f;
            }
            if (m_States.Count > 0 && !s_WithEvents.Contains(this)) s_WithEvents.Add(this);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(NameOfHash(stateNameHash), layer, normalizedTime);

        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f)
        {
            Sync();
            var s = Layer(layer);
            s.Name = stateName;
            s.Fired = s.Time = fixedTime;
            s.StartNormalized = 0f;
            if (m_States.Count > 0 && !s_WithEvents.Contains(this)) s_WithEvents.Add(this);
        }

        // Transitions are not blended: the new state starts at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration) => CrossFade(stateName, normalizedTransitionDuration, -1, float.NegativeInfinity);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => CrossFade(stateName, normalizedTransitionDuration, layer, float.NegativeInfinity);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
            => Play(stateName, layer, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
            => PlayInFixedTime(stateName, layer, fixedTimeOffset);

        public void Update(float deltaTime)
        {
            Sync();
            foreach (var s in m_Layers.Values) s.Time += deltaTime * speed;
        }

        public void Rebind() { m_Layers.Clear(); m_Params.Clear(); m_LastSync = -1f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            if (!m_Layers.TryGetValue(Math.Max(0, layerIndex), out var s) || s.Name == null) return new AnimatorStateInfo { m_Speed = speed };
            float len = LengthOf(s.Name);
            bool loop = m_Controller != null && m_Controller.FindClip(s.Name) is AnimationClip c && c.isLooping;
            // A state of length 0 is finished as soon as it starts.
            float norm = len > 0f ? s.Time / len : Math.Max(1f, s.StartNormalized);
            return new AnimatorStateInfo { m_Name = s.Name, m_Length = len, m_NormalizedTime = norm, m_Speed = speed, m_Loop = loop };
        }

        /// <summary>
        /// Transitions never run here, so these give an empty state and false; Unity reports the
        /// target state and true while a crossfade is running.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
        public bool IsInTransition(int layerIndex) => false;

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (!m_Layers.TryGetValue(Math.Max(0, layerIndex), out var s) || s.Name == null || m_Controller == null) return new AnimatorClipInfo[0];
            var clip = m_Controller.FindClip(s.Name);
            return clip != null ? new[] { new AnimatorClipInfo { m_Clip = clip } } : new AnimatorClipInfo[0];
        }

        public float GetLayerWeight(int layerIndex) => layerIndex == 0 ? 1f : (m_Layers.TryGetValue(layerIndex, out var s) ? s.Weight : 0f);
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex != 0) Layer(layerIndex).Weight = weight; }
        /// <summary>
        /// Only the name "Base Layer" is known here; Unity looks the name up among the controller's
        /// layers, so other layers give -1 in this stub.
        /// </summary>
        public int GetLayerIndex(string layerName) => layerName == "Base Layer" ? 0 : -1;

        /// <summary>
        /// Parameters of any name are stored here, where Unity warns about names the controller
        /// lacks, and a trigger stays set until ResetTrigger, as no transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => m_Params[name] = true;
        public void SetTrigger(int id) => SetTrigger(NameOfHash(id));
        public void ResetTrigger(string name) => m_Params[name] = false;
        public void ResetTrigger(int id) => ResetTrigger(NameOfHash(id));
        public void SetBool(string name, bool value) => m_Params[name] = value;
        public void SetBool(int id, bool value) => SetBool(NameOfHash(id), value);
        public bool GetBool(string name) => m_Params.TryGetValue(name, out var v) && v is bool b && b;
        public bool GetBool(int id) => GetBool(NameOfHash(id));
        public void SetFloat(string name, float value) => m_Params[name] = value;
        public void SetFloat(int id, float value) => SetFloat(NameOfHash(id), value);
        public float GetFloat(string name) => m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public float GetFloat(int id) => GetFloat(NameOfHash(id));
        public void SetInteger(string name, int value) => m_Params[name] = value;
        public void SetInteger(int id, int value) => SetInteger(NameOfHash(id), value);
        public int GetInteger(string name) => m_Params.TryGetValue(name, out var v) && v is int i ? i : 0;
        public int GetInteger(int id) => GetInteger(NameOfHash(id));

        private static readonly Dictionary<int, string> s_HashNames = new Dictionary<int, string>();
        /// <summary>
        /// Unity matches hashes directly; here an id is turned back into the name it was hashed
        /// from in this process, and an id never passed through StringToHash becomes "#" plus the
        /// number, reaching no name-keyed parameter or state.
        /// </summary>
        private static string NameOfHash(int hash)
        {
            lock (s_HashNames) return s_HashNames.TryGetValue(hash, out var n) ? n : "#" + hash;
        }
    }

    public class Avatar : Object { }

    // Legacy animation component: plays clips by name, keeps which one is playing until its length has passed.
    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        [SerializeField] private AnimationClip m_Clip;
        [SerializeField] private List<AnimationClip> m_Clips = new List<AnimationClip>();
        private string m_Playing;
        private float m_StartTime;

        public AnimationClip clip { get => m_Clip; set => m_Clip = value; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public void AddClip(AnimationClip c, string newName) { if (c != null) { c.name = newName; m_Clips.Add(c); } }
        public int GetClipCount() => m_Clips.Count;
        private AnimationClip Find(string n) { foreach (var c in m_Clips) if (c != null && c.name == n) return c; return m_Clip != null && m_Clip.name == n ? m_Clip : null; }

        public bool Play() => m_Clip != null && Play(m_Clip.name);
        public bool Play(string animation)
        {
            if (Find(animation) == null) return false;
            m_Playing = animation;
            m_StartTime = Time.time;
            return true;
        }
        public void Stop() { m_Playing = null; }
        public void Stop(string name) { if (m_Playing == name) m_Playing = null; }
        public bool IsPlaying(string name) => isPlaying && m_Playing == name;
        public bool isPlaying
        {
            get
            {
                if (m_Playing == null) return false;
                var c = Find(m_Playing);
                return c != null && (c.isLooping || wrapMode == WrapMode.Loop || Time.time - m_StartTime < c.length);
            }
        }
        public System.Collections.IEnumerator GetEnumerator() => m_Clips.GetEnumerator();
    }
}
