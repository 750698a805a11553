/*
 * Shared string constants: the app's name, version and legal page addresses, an audio key, and the
 * names of Unity layers.
 */
namespace BrickGame
{
    public static class AppConst
    {
        public const string AppName = "BrickGame";
        public const string AppVersion = "1.0.0";
        public const string UrlPrivacy = "https://legal.example/privacy";
        public const string UrlTermsOfService = "https://legal.example/terms";
    }

    public static class AudioConst
    {
        public const string SFX_UI_BUTTON_CLICK = "SFX_UI_BUTTON_CLICK";
    }

    /// <summary>
    /// Each value is a layer name exactly as written; a lookup such as LayerMask.NameToLayer
    /// returns -1 for any string that does not match the project's layer name character for
    /// character.
    /// </summary>
    public static class LayerType
    {
        public const string LAYER_DEFAULT = "Default";
        public const string LAYER_WATER = "Water";
        public const string LAYER_TRANSPARENT_FX = "TransparentFX";
        public const string LAYER_IGNORE_RAYCAST = "Ignore Raycast";
        public const string LAYER_UI = "UI";
        public const string LAYER_BGCELL = "BGCell";
        public const string LAYER_CUBECELL = "CubeCell";
        public const string LAYER_WALL = "Wall";
        public const string LAYER_BALL = "Ball";
        public const string LAYER_WALL_BOTTOM = "WallBottom";
        public const string LAYER_TRIGGER_CELL = "TirggerCell";
    }
}
