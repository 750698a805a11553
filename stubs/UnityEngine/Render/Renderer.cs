// Stand-in for Unity's Renderer family (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, SpriteMask,
// LineRenderer, TrailRenderer) and SortingLayer (UnityEngine core module), written from the project's callers.
// Plain holders that keep what is set; bounds come from the mesh or sprite and the transform.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private int m_SortingLayerID;
        private readonly HashSet<Material> m_Owned = new HashSet<Material>();
        private MaterialPropertyBlock m_Block;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// Visible here means only enabled with the game object active in the hierarchy; in Unity
        /// isVisible is true only while some camera actually sees the renderer.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public uint renderingLayerMask { get; set; } = 1;
        public bool allowOcclusionWhenDynamic { get; set; } = true;

        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }
        public string sortingLayerName { get => SortingLayer.IDToName(m_SortingLayerID); set => m_SortingLayerID = SortingLayer.NameToID(value); }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Owned.Clear(); }
        }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        // As in Unity: reading gives this renderer its own copy of each shared material (made once).
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                m_Materials[0] = OwnCopy(m_Materials[0]);
                return m_Materials[0];
            }
            set { sharedMaterial = value; if (value != null) m_Owned.Add(value); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) m_Materials[i] = OwnCopy(m_Materials[i]);
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Owned.Clear();
                foreach (var m in m_Materials) if (m != null) m_Owned.Add(m);
            }
        }

        private Material OwnCopy(Material shared)
        {
            if (shared == null || m_Owned.Contains(shared)) return shared;
            var copy = new Material(shared) { name = shared.name + " (Instance)" };
            m_Owned.Add(copy);
            return copy;
        }

        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(m_Materials); }
        public void GetMaterials(List<Material> m) { m.Clear(); m.AddRange(materials); }

        public bool HasPropertyBlock() => m_Block != null && !m_Block.isEmpty;
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { m_Block = null; return; }
            m_Block = new MaterialPropertyBlock();
            m_Block.m_Props.CopyFrom(properties.m_Props);
        }
        /// <summary>
        /// The material index is ignored, so the block stands for every material; Unity applies an
        /// indexed block to that one material only.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) => SetPropertyBlock(properties);
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (m_Block != null) dest.m_Props.CopyFrom(m_Block.m_Props);
        }
        /// <summary>
        /// The index is ignored and the one stored block comes back; Unity returns the block set
        /// for that material.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) => GetPropertyBlock(dest);

        // Bounds in the renderer's own space; world bounds enclose them after the transform.
        public virtual Bounds localBounds { get => new Bounds(Vector3.zero, Vector3.zero); set { } }
        public Bounds bounds
        {
            get
            {
                Bounds local = localBounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 lo = local.min, hi = local.max;
                var world = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    world.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams { get; set; }
        public override Bounds localBounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds();
            }
            // Assigned bounds are dropped and the mesh's bounds always win; Unity keeps bounds
            // assigned to localBounds in place of the mesh's.
            set { }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> m_BlendShapes = new Dictionary<int, float>();
        [SerializeField] private Bounds m_LocalBounds;

        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public override Bounds localBounds { get => m_LocalBounds.size == Vector3.zero && sharedMesh != null ? sharedMesh.bounds : m_LocalBounds; set => m_LocalBounds = value; }
        public float GetBlendShapeWeight(int index) => m_BlendShapes.TryGetValue(index, out var w) ? w : 0f;
        public void SetBlendShapeWeight(int index, float value) => m_BlendShapes[index] = value;
        /// <summary>
        /// Only vertices, triangles and UVs of the shared mesh are copied, with no bone pose or
        /// blend shape weights applied; Unity bakes the mesh as currently skinned.
        /// </summary>
        public void BakeMesh(Mesh mesh) { if (sharedMesh != null) { mesh.vertices = sharedMesh.vertices; mesh.triangles = sharedMesh.triangles; mesh.uv = sharedMesh.uv; } }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Vector2 m_Size = Vector2.one;
        [SerializeField] private bool m_FlipX, m_FlipY;
        [SerializeField] private SpriteDrawMode m_DrawMode = SpriteDrawMode.Simple;
        [SerializeField] private SpriteMaskInteraction m_MaskInteraction = SpriteMaskInteraction.None;

        // Assigning a sprite also takes its size, as the editor does.
        public Sprite sprite
        {
            get => m_Sprite;
            set { m_Sprite = value; if (value != null) m_Size = (Vector2)value.bounds.size; }
        }
        public Color color { get => m_Color; set => m_Color = value; }
        public Vector2 size { get => m_Size; set => m_Size = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public bool flipY { get => m_FlipY; set => m_FlipY = value; }
        public SpriteDrawMode drawMode { get => m_DrawMode; set => m_DrawMode = value; }
        public SpriteMaskInteraction maskInteraction { get => m_MaskInteraction; set => m_MaskInteraction = value; }
        public SpriteTileMode tileMode { get; set; } = SpriteTileMode.Continuous;
        public float adaptiveModeThreshold { get; set; } = 0.5f;

        public override Bounds localBounds
        {
            get
            {
                if (m_Sprite == null) return new Bounds();
                Bounds b = m_Sprite.bounds;
                if (m_DrawMode != SpriteDrawMode.Simple) b = new Bounds(b.center, new Vector3(m_Size.x, m_Size.y, b.size.z));
                Vector3 c = b.center;
                if (m_FlipX) c.x = -c.x;
                if (m_FlipY) c.y = -c.y;
                b.center = c;
                return b;
            }
            set { }
        }
    }

    public class SpriteMask : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float alphaCutoff { get; set; } = 0.2f;
        public bool isCustomRangeActive { get; set; }
        public int frontSortingOrder { get; set; }
        public int backSortingOrder { get; set; }
        public int frontSortingLayerID { get; set; }
        public int backSortingLayerID { get; set; }
        public override Bounds localBounds { get => m_Sprite != null ? m_Sprite.bounds : new Bounds(); set { } }
    }

    public enum LineAlignment { View = 0, TransformZ = 1 }
    public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }

    public class LineRenderer : Renderer
    {
        [SerializeField] private List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; } = AnimationCurve.Constant(0f, 1f, 1f);
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public int numCapVertices { get; set; }
        public int numCornerVertices { get; set; }
        public LineAlignment alignment { get; set; } = LineAlignment.View;
        public LineTextureMode textureMode { get; set; } = LineTextureMode.Stretch;

        public int positionCount
        {
            get => m_Positions.Count;
            set
            {
                if (value < 0) value = 0;
                while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
                if (m_Positions.Count > value) m_Positions.RemoveRange(value, m_Positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Count; i++) m_Positions[i] = positions[i];
        }
        public int GetPositions(Vector3[] positions)
        {
            int n = System.Math.Min(positions.Length, m_Positions.Count);
            for (int i = 0; i < n; i++) positions[i] = m_Positions[i];
            return n;
        }

        public override Bounds localBounds
        {
            get
            {
                if (m_Positions.Count == 0) return new Bounds();
                var b = new Bounds(m_Positions[0], Vector3.zero);
                foreach (var p in m_Positions) b.Encapsulate(p);
                return b;
            }
            set { }
        }
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Points come only from AddPosition and never expire; Unity also adds them as the
        /// transform moves and drops them after time seconds.
        /// </summary>
        private readonly List<Vector3> m_Points = new List<Vector3>();
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public float minVertexDistance { get; set; } = 0.1f;
        public bool emitting { get; set; } = true;
        public bool autodestruct { get; set; }
        public int positionCount => m_Points.Count;
        public void Clear() => m_Points.Clear();
        public void AddPosition(Vector3 position) => m_Points.Add(position);
        public Vector3 GetPosition(int index) => m_Points[index];
    }

    // Sorting layers of the project: Default (id 0) and the layers its code names.
    public struct SortingLayer
    {
        /// <summary>
        /// IDs here are indices into this fixed list, and GetLayerValueFromID returns the same
        /// number; in Unity IDs are unique numbers read from the project settings, separate from a
        /// layer's sort value.
        /// </summary>
        private static readonly string[] s_Names = { "Default", "BG", "Battle", "UI" };

        private int m_Id;
        public int id => m_Id;
        public string name => IDToName(m_Id);
        public int value => GetLayerValueFromID(m_Id);

        public static SortingLayer[] layers
        {
            get
            {
                var result = new SortingLayer[s_Names.Length];
                for (int i = 0; i < s_Names.Length; i++) result[i] = new SortingLayer { m_Id = i };
                return result;
            }
        }

        // Unknown names give 0, as Unity does for layers missing from the project settings.
        public static int NameToID(string name)
        {
            int i = System.Array.IndexOf(s_Names, name);
            return i < 0 ? 0 : i;
        }
        public static string IDToName(int id) => id >= 0 && id < s_Names.Length ? s_Names[id] : "<unknown layer>";
        public static bool IsValid(int id) => id >= 0 && id < s_Names.Length;
        public static int GetLayerValueFromID(int id) => IsValid(id) ? id : 0;
        public static int GetLayerValueFromName(string name) => NameToID(name);
    }
}
