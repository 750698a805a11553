/*
 * Helpers that return a RenderTexture in a format the device supports, falling back to
 * GetSupportedRenderTextureFormat.
 */
using UnityEngine;

namespace UniFramework.Utils
{
public static partial class RenderTextureCreator
{
    public static RenderTexture GetSupportRenderTexture(RenderTexture rt)
    {
        if (SystemInfo.SupportsRenderTextureFormat(rt.format))
        {
            return rt;
        }

        RenderTextureFormat format = GetSupportedRenderTextureFormat();
        if (format != default)
        {
            Debug.Log(string.Format("Using format: {0}", format));
        }
        else
        {
            Debug.LogWarning("Default format not supported!");
        }

        // The old texture is released and a new one with the same size and depth is returned, so
        // callers must switch to it. A fallback equal to the enum default only logs a warning.
        rt.Release();
        var nrt = new RenderTexture(rt.width, rt.height, rt.depth, format);
        nrt.Create();
        return nrt;
    }

    public static RenderTexture CreateSupportRenderTexture(int width, int height, int depth)
    {
        RenderTextureFormat format = GetSupportedRenderTextureFormat();

        var nrt = new RenderTexture(width, height, depth, format);
        nrt.Create();
        return nrt;
    }
}
}
