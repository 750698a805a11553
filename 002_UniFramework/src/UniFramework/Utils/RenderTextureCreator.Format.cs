using UnityEngine;

namespace UniFramework.Utils
{
public static partial class RenderTextureCreator
{
    /// <summary>
    /// Colour formats to try, best first. ARGB32 is not among them: it is the enum's default
    /// value, which callers read as "nothing supported".
    /// </summary>
    private static readonly RenderTextureFormat[] s_CandidateFormats =
    {
        RenderTextureFormat.Default,
        RenderTextureFormat.BGRA32,
        RenderTextureFormat.ARGBHalf,
        RenderTextureFormat.ARGB4444,
        RenderTextureFormat.RGB565,
    };

    /// <summary>
    /// The first candidate format the device supports, or default (ARGB32) if none is.
    /// </summary>
    public static RenderTextureFormat GetSupportedRenderTextureFormat()
    {
        foreach (var format in s_CandidateFormats)
        {
            if (SystemInfo.SupportsRenderTextureFormat(format))
            {
                return format;
            }
        }

        return default;
    }
}
}
