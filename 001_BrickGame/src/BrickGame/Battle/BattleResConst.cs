/*
 * Holds the map config folder and its JSON file names; the folder ends with a slash, so joining it
 * with a name gives a full asset path.
 */
namespace BrickGame.Battle
{
    public static class BattleResConst
    {
        public const string kMapConfigPath = "Assets/Res/Config/Map/";
        public const string kMapConstFileName = "PCEditorMapConstData.json";
        public const string kMapSizeFileName = "MapSizeData.json";
        public const string kMapWinFileName = "PCEditorMapWinData.json";
        public const string kMapEntityFileName = "PCEditorMapEntityData.json";
        public const string kMapPlaceFileName = "PCEditorMapPlaceData.json";
    }
}
