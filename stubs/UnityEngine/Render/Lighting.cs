// Stand-in for Unity's lighting types (Light, ReflectionProbe, RenderSettings, LightmapSettings, LightmapData, LightProbes,
// FogMode, LightmapsMode, UnityEngine.Rendering's AmbientMode and friends), written from the project's callers.
// Plain holders that keep what is set.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1 }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public float innerSpotAngle = 21.80208f;
        public float bounceIntensity = 1f;
        public float colorTemperature = 6570f;
        public bool useColorTemperature;
        public LightShadows shadows = LightShadows.None;
        public float shadowStrength = 1f;
        public float shadowBias = 0.05f;
        public float shadowNormalBias = 0.4f;
        public int cullingMask = -1;
        public LightRenderMode renderMode = LightRenderMode.Auto;
        public Texture cookie;
        public float cookieSize = 10f;
    }

    public class ReflectionProbe : Behaviour
    {
        public ReflectionProbeMode mode = ReflectionProbeMode.Baked;
        public ReflectionProbeRefreshMode refreshMode = ReflectionProbeRefreshMode.OnAwake;
        public Texture bakedTexture;
        public Texture customBakedTexture;
        public float intensity = 1f;
        public int importance = 1;
        public Vector3 size = new Vector3(10f, 10f, 10f);
        public Vector3 center;
        public bool boxProjection;
        public int resolution = 128;
        public bool hdr = true;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float blendDistance = 1f;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public int cullingMask = -1;

        // The probe's current cubemap: the custom or baked one it was given (nothing is rendered).
        public Texture texture => mode == ReflectionProbeMode.Custom ? customBakedTexture : bakedTexture;
        public Bounds bounds => new Bounds(transform.position + center, size);
        private int m_RenderId;
        public int RenderProbe() => ++m_RenderId;
        public int RenderProbe(RenderTexture targetTexture) => ++m_RenderId;
        /// <summary>
        /// Every id handed out counts as finished at once in this stub, whereas Unity may spread a
        /// probe render over several frames and report it unfinished until then.
        /// </summary>
        public bool IsFinishedRendering(int renderId) => renderId <= m_RenderId;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1f);
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static float ambientIntensity { get; set; } = 1f;
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static float reflectionIntensity { get; set; } = 1f;
        public static int reflectionBounces { get; set; } = 1;
        public static DefaultReflectionMode defaultReflectionMode { get; set; } = DefaultReflectionMode.Skybox;
        public static int defaultReflectionResolution { get; set; } = 128;
        public static Texture customReflectionTexture { get; set; }
        public static Color subtractiveShadowColor { get; set; } = new Color(0.42f, 0.478f, 0.627f, 1f);
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
        public Texture2D shadowMask { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightmapsMode lightmapsMode { get; set; } = LightmapsMode.CombinedDirectional;
        public static LightProbes lightProbes { get; set; }
    }

    public sealed class LightProbes : Object
    {
        public Vector3[] positions { get; set; } = new Vector3[0];
        public int count => positions.Length;
        /// <summary>
        /// This is fixed at 0 in this stub, whereas Unity gives the number of tetrahedral cells
        /// built from the probe positions.
        /// </summary>
        public int cellCount => 0;
        /// <summary>
        /// This does nothing in this stub, whereas Unity rebuilds the probe tetrahedralization.
        /// </summary>
        public static void Tetrahedralize() { }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum DefaultReflectionMode { Skybox = 0, Custom = 1 }
    public enum ReflectionProbeMode { Baked = 0, Realtime = 1, Custom = 2 }
    public enum ReflectionProbeRefreshMode { OnAwake = 0, EveryFrame = 1, ViaScripting = 2 }
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
