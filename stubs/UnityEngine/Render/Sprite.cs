// Stand-in for Unity's Sprite (UnityEngine core module), written from the project's callers.
namespace UnityEngine
{
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public enum SpriteTileMode { Continuous = 0, Adaptive = 1 }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 textureRectOffset => Vector2.zero;
        public float pixelsPerUnit { get; private set; } = 100f;
        // Pivot in pixels from the rect's bottom-left corner, as Unity reports it.
        public Vector2 pivot { get; private set; }
        public Vector4 border { get; private set; }
        /// <summary>
        /// Always false here; Unity reports true for a sprite packed into an atlas.
        /// </summary>
        public bool packed => false;

        // Blank placeholder for loaders that create art by type: a 1x1 white texture, centred pivot.
        public Sprite() : this(new Texture2D(), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f, Vector4.zero) { }

        private Sprite(Texture2D texture, Rect rect, Vector2 normalizedPivot, float pixelsPerUnit, Vector4 border)
        {
            this.texture = texture;
            this.rect = rect;
            this.pixelsPerUnit = pixelsPerUnit;
            this.pivot = new Vector2(rect.width * normalizedPivot.x, rect.height * normalizedPivot.y);
            this.border = border;
        }

        internal Sprite CloneSprite()
        {
            var n = new Vector2(rect.width != 0f ? pivot.x / rect.width : 0.5f, rect.height != 0f ? pivot.y / rect.height : 0.5f);
            return new Sprite(texture, rect, n, pixelsPerUnit, border) { name = name };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite(texture, rect, pivot, pixelsPerUnit, Vector4.zero);
        /// <summary>
        /// extrude and meshType are ignored here; in Unity they shape the sprite's generated mesh,
        /// which this stub never builds.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => new Sprite(texture, rect, pivot, pixelsPerUnit, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => new Sprite(texture, rect, pivot, pixelsPerUnit, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) => new Sprite(texture, rect, pivot, pixelsPerUnit, border);

        // Local bounds in world units, centred according to the pivot.
        public Bounds bounds
        {
            get
            {
                float ppu = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
                Vector2 size = rect.size / ppu;
                Vector2 center = (rect.size * 0.5f - pivot) / ppu;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }
    }
}
