// Stand-in for Unity's AudioSource, AudioClip, AudioListener and UnityEngine.Audio's mixer types (UnityEngine audio
// module), written from the project's callers. No sound is made: a source keeps its settings and counts as playing
// until its clip's length has passed in simulated time (or forever when looping). What starts and stops playing is
// printed ("[Audio] play CLIP", with "loop" for a looping source, and "[Audio] stop CLIP").
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;
        public int samples => (int)(length * frequency);
        public bool LoadAudioData() => true;
        public AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;
        private bool m_Playing, m_Paused;
        private float m_StartTime, m_PausedAt;
        private readonly List<(AudioClip clip, float start)> m_OneShots = new List<(AudioClip, float)>();

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool bypassEffects { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Simulated time since Play, wrapped by the clip length when looping.
        public float time
        {
            get
            {
                if (!m_Playing && !m_Paused) return 0f;
                float t = ((m_Paused ? m_PausedAt : Time.time) - m_StartTime) * System.Math.Abs(m_Pitch);
                float len = m_Clip != null ? m_Clip.length : 0f;
                return len > 0f ? (m_Loop ? t % len : System.Math.Min(t, len)) : 0f;
            }
            set => m_StartTime = Time.time - value / System.Math.Max(0.0001f, System.Math.Abs(m_Pitch));
        }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !m_Paused && m_Clip != null)
                {
                    if (ClipRunning) return true;
                    m_Playing = false;
                }
                m_OneShots.RemoveAll(o => o.clip == null || (Time.time - o.start) * System.Math.Abs(m_Pitch) >= o.clip.length);
                return m_OneShots.Count > 0;
            }
        }

        // The clip has not yet run its length since Play (a looping one always runs).
        private bool ClipRunning => m_Clip != null && (m_Loop || (Time.time - m_StartTime) * System.Math.Abs(m_Pitch) < m_Clip.length);

        private void Awake()
        {
            if (m_PlayOnAwake && m_Clip != null) Play();
        }

        public void Play()
        {
            m_Playing = m_Clip != null; m_Paused = false; m_StartTime = Time.time;
            if (m_Playing) System.Console.Out.WriteLine($"[Audio] play {m_Clip.name}{(m_Loop ? " loop" : "")}");
        }
        /// <summary>
        /// The delay is ignored here; Unity starts playback after that many samples at 44.1 kHz.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { Play(); m_StartTime += delay; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            m_OneShots.Add((clip, Time.time));
            System.Console.Out.WriteLine($"[Audio] play {clip.name}");
        }
        public void Stop()
        {
            if (m_Playing && ClipRunning) System.Console.Out.WriteLine($"[Audio] stop {m_Clip.name}");
            m_Playing = false; m_Paused = false; m_OneShots.Clear();
        }
        public void Pause() { if (m_Playing && !m_Paused) { m_Paused = true; m_PausedAt = Time.time; } }
        public void UnPause() { if (m_Paused) { m_Paused = false; m_StartTime += Time.time - m_PausedAt; } }

        // Unity makes a temporary "One shot audio" object that removes itself once the clip has played.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        /// <summary>
        /// Setting pause has no effect on sources here; in Unity it pauses every source without
        /// ignoreListenerPause.
        /// </summary>
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> m_Groups = new Dictionary<string, AudioMixerGroup>();
        private readonly Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Exposed parameters keep the value set; an unset one reads as missing, as Unity does.
        public bool SetFloat(string name, float value) { m_Values[name] = value; return true; }
        /// <summary>
        /// SetFloat above returns true for any name here, while Unity returns false when no exposed
        /// parameter has that name.
        /// </summary>
        public bool GetFloat(string name, out float value) => m_Values.TryGetValue(name, out value);
        public bool ClearFloat(string name) => m_Values.Remove(name);

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            // A group is made on demand for any path here; Unity returns only groups that exist
            // and match, or an empty array.
            string key = subPath ?? "Master";
            if (!m_Groups.TryGetValue(key, out var g)) m_Groups[key] = g = new AudioMixerGroup { name = key, audioMixer = this };
            return new[] { g };
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            // An unknown name gets a new snapshot here, where Unity returns null.
            if (!m_Snapshots.TryGetValue(name, out var s)) m_Snapshots[name] = s = new AudioMixerSnapshot { name = name, audioMixer = this };
            return s;
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        /// <summary>
        /// TransitionTo changes no parameter values here, unlike Unity.
        /// </summary>
        public void TransitionTo(float timeToReach) { }
    }
}
