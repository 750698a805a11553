// Stand-in for Unity's Graphics, GL and Gizmos (UnityEngine core module), written from the project's callers.
// Blit is a plain (bilinear-scaled) pixel copy between textures; nothing is drawn; Gizmos do nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) => Copy(source, dest);
        /// <summary>
        /// The material and pass are ignored in this stub, which copies pixels as the plain Blit
        /// does, whereas Unity renders the source through the material's shader pass into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) => Copy(source, dest);
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) => Copy(source, dest);
        /// <summary>
        /// Scale and offset are ignored in this stub, whereas Unity applies them to the source
        /// texture coordinates.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset) => Copy(source, dest);
        /// <summary>
        /// With no destination, this stub does nothing, whereas Unity draws through the material
        /// into the current render target.
        /// </summary>
        public static void Blit(Texture source, Material mat) { }
        public static void Blit(Texture source, Material mat, int pass) { }

        /// <summary>
        /// A size mismatch is resampled bilinearly in this stub, whereas Unity's CopyTexture does
        /// not scale and reports an error for textures of different sizes.
        /// </summary>
        public static void CopyTexture(Texture src, Texture dst) => Copy(src, dst);

        private static void Copy(Texture source, Texture dest)
        {
            if (source == null || dest == null) return;
            int w = dest.width, h = dest.height;
            if (source.width == w && source.height == h)
            {
                System.Array.Copy(source.m_Pixels, dest.m_Pixels, System.Math.Min(source.m_Pixels.Length, dest.m_Pixels.Length));
                return;
            }
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    dest.m_Pixels[y * w + x] = source.SampleBilinear((x + 0.5f) / w, (y + 0.5f) / h);
        }
    }

    public static class GL
    {
        public const int LINES = 1, LINE_STRIP = 2, TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7;
        public static bool invertCulling { get; set; }
        public static bool sRGBWrite { get; set; }
        public static bool wireframe { get; set; }

        // Clears the active render texture to the colour (the screen has no pixels in the stand-in).
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) => Clear(clearDepth, clearColor, backgroundColor, 1f);
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth)
        {
            if (clearColor && RenderTexture.active != null) RenderTexture.active.Fill(backgroundColor);
        }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void LoadPixelMatrix() { }
        public static void MultMatrix(Matrix4x4 m) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Color(Color c) { }
        public static void TexCoord2(float x, float y) { }
        public static void Flush() { }
        public static void IssuePluginEvent(System.IntPtr callback, int eventID) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }
}
