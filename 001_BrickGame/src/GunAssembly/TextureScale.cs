using UnityEngine;

namespace GunAssembly
{
    public static class TextureScale
    {
        /// <summary>
        /// Returns a new readable texture of the given size, each pixel sampled bilinearly from
        /// the source at its centre; the source is left as it is and must be readable.
        /// </summary>
        public static Texture2D ScaleCopy(Texture2D source, int width, int height)
        {
            var pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    pixels[y * width + x] = source.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height);
                }
            }

            var result = new Texture2D(width, height);
            result.SetPixels(pixels);
            result.Apply();
            return result;
        }
    }
}
