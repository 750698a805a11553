/*
 * Loads and caches the assets a battle map needs. InitConfig resolves the three background prefab
 * paths, and CreateMapFullSaveConfig reads five JSON files from the map's config folder into one
 * MapFullSaveConfig. The Create and Get methods load prefabs through a cache keyed by path, and
 * most of them instantiate the result. Dispose unloads every cached path and empties the cache.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UniFramework;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BrickGame.Battle
{
    public class BattleResSystem : IBattleSystem, IDisposable
    {
        /// <summary>
        /// These stay empty until InitConfig runs. CreateBgAround and CreateBg load from FrontBGUrl
        /// and BackBGUrl, so InitConfig must come first.
        /// </summary>
        public string BGCellsUrl { get; private set; } = "";
        public string FrontBGUrl { get; private set; } = "";
        public string BackBGUrl { get; private set; } = "";
        /// <summary>
        /// Keyed by asset path. The first asset stored under a path stays, because later adds for
        /// the same key are ignored.
        /// </summary>
        private readonly Dictionary<string, object> m_CachePool = new Dictionary<string, object>();

        public void Init(BattleBase battle)
        {
        }

        public async UniTask InitConfig(BattleMapConfig mapConfig)
        {
            // Each path is the resource path for an id with ".prefab" appended.
            var cellsId = DefaultConfigHelper.GetBgCellsUrlId();
            BGCellsUrl = ArtResourceUtil.GetResourcePath(cellsId, true) + ".prefab";
            FrontBGUrl = ArtResourceUtil.GetResourcePath(mapConfig.frontBG_res, true) + ".prefab";
            BackBGUrl = ArtResourceUtil.GetResourcePath(mapConfig.back_bg, true) + ".prefab";
        }

        /// <summary>
        /// The five loads run one after another, each awaited before the next starts. All of them
        /// read from the map's own folder under Assets/Res/Config/Map/.
        /// </summary>
        public async UniTask<MapFullSaveConfig> CreateMapFullSaveConfig(BattleMapConfig mapConfig)
        {

            MapFullSaveConfig config = new MapFullSaveConfig();
            var mapConstConfig = await LoadMapConstConfig(mapConfig.map_name);
            var mapSizeConfig = await LoadMapSizeConfig(mapConfig.map_name);
            var mapEntityConfig = await LoadMapEntityConfig(mapConfig.map_name);
            var mapWinConfig = await LoadMapWinConfig(mapConfig.map_name);
            var mapPlaceConfig = await LoadMapPlaceConfig(mapConfig.map_name);

            config.ConstConfig = mapConstConfig;
            config.SizeConfig = mapSizeConfig;
            config.EntityConfigList = mapEntityConfig;
            config.PlaceConfigList = mapPlaceConfig;
            config.WinConfig = mapWinConfig;
            return config;
        }

        public async UniTask<MapConstConfig> LoadMapConstConfig(string mapName)
        {
            // Path.Combine joins the folder, the map name and the file name, so a map named X
            // reads Assets/Res/Config/Map/X/PCEditorMapConstData.json.
            string path = Path.Combine("Assets/Res/Config/Map/", mapName, "PCEditorMapConstData.json");
            var asset = await LoadAssetAsync<TextAsset>(path);
            return MapConstConfig.CtorFromJson(asset.text);            
        }
        
        public async UniTask<List<MapEntityConfig>> LoadMapEntityConfig(string mapName)
        {
            string path = Path.Combine("Assets/Res/Config/Map/", mapName, "PCEditorMapEntityData.json");
            var asset = await LoadAssetAsync<TextAsset>(path);
            // The entity and place files are parsed as JSON lists. The const, size and win files
            // are parsed by each type's CtorFromJson.
            return UniFramework.Utils.JsonUtil.ToObject<List<MapEntityConfig>>(asset.text, false);
        }
        
        public async UniTask<List<MapPlaceConfig>> LoadMapPlaceConfig(string mapName)
        {
            string path = Path.Combine("Assets/Res/Config/Map/", mapName, "PCEditorMapPlaceData.json");
            var asset = await LoadAssetAsync<TextAsset>(path);
            return UniFramework.Utils.JsonUtil.ToObject<List<MapPlaceConfig>>(asset.text, false);
        }
        
        public async UniTask<MapSizeConfig> LoadMapSizeConfig(string mapName)
        {
            string path = Path.Combine("Assets/Res/Config/Map/", mapName, "MapSizeData.json");
            var asset = await LoadAssetAsync<TextAsset>(path);
            return MapSizeConfig.CtorFromJson(asset.text);
        }

        public async Task<MapWinConfig> LoadMapWinConfig(string mapName)
        {
            string path = Path.Combine("Assets/Res/Config/Map/", mapName, "PCEditorMapWinData.json");
            var asset = await LoadAssetAsync<TextAsset>(path);
            return MapWinConfig.CtorFromJson(asset.text);  
        }

        public void LoadBgCell(int mapWidth, int mapHeight)
        {
        }

        /// <summary>
        /// CreateBgAround instantiates the front background prefab and CreateBg the back one. Both
        /// parent the instance to the given transform, or to no parent when it is null.
        /// </summary>
        public GameObject CreateBgAround(Transform parent = null)
        {
            return Object.Instantiate(LoadAsset<GameObject>(FrontBGUrl), parent);
        }

        public GameObject CreateBg(Transform parent = null)
        {
            return Object.Instantiate(LoadAsset<GameObject>(BackBGUrl), parent);
        }

        /// <summary>
        /// The block config's name is used as the resource key when building the prefab path.
        /// </summary>
        public GameObject CreateMapEntity(BlockConfig config)
        {
            var url = ArtResourceUtil.GetResourcePath(config.name, true) + ".prefab";
            return Object.Instantiate(LoadAsset<GameObject>(url));
        }

        public GameObject CreateShooter(int resId)
        {
            var url = ArtResourceUtil.GetResourcePath(resId, true) + ".prefab";
            return Object.Instantiate(LoadAsset<GameObject>(url));
        }

        public GameObject CreateMapHPFollowUI()
        {
            var url = "Assets/Res/Module/Battle/Model/MapHPFollowUI/MapHPFollowUI.prefab";
            return Object.Instantiate(LoadAsset<GameObject>(url));
        }

        /// <summary>
        /// Unlike the Create methods above it, this returns the cached prefab itself rather than a
        /// new instance.
        /// </summary>
        public GameObject CreateMapBallFollowUI()
        {
            var url = "Assets/Res/Module/Battle/Model/MapBallFollowUI.prefab";
            return LoadAsset<GameObject>(url);
        }

        /// <summary>
        /// Returns the loaded prefab, not an instance.
        /// </summary>
        public GameObject GetBallPrefab(int resId)
        {
            var url = ArtResourceUtil.GetResourcePath(resId, true) + ".prefab";
            return LoadAsset<GameObject>(url);
        }

        /// <summary>
        /// Async loads go into the cache pool too, so ClearCachePool releases the JSON text
        /// assets.
        /// </summary>
        private async UniTask<T> LoadAssetAsync<T>(string assetId) where T : UnityEngine.Object
        {
            // Always loads through the resource module without checking the cache first. The
            // result is stored only if its path has no cached entry yet.
            var asset = await GameModule.Resource.LoadAssetAsync<T>(assetId);
            AddToCachePool(assetId, asset);
            return asset;
        }

        private T LoadAsset<T>(string assetId) where T : UnityEngine.Object
        {
            // A cached entry is cast with as, so a path cached under a different asset type comes
            // back as null.
            if (m_CachePool.TryGetValue(assetId, out var asset))
            {
                return asset as T;
            }
            else
            {
                var loadedAsset = GameModule.Resource.LoadAsset<T>(assetId);
                AddToCachePool(assetId, loadedAsset);
                return loadedAsset;
            }
        }

        private void AddToCachePool(string key, UnityEngine.Object asset)
        {
            m_CachePool.TryAdd(key, asset);
        }

        private void ClearCachePool()
        {
            // Unloads by path once per cached entry, then empties the pool so a later load goes
            // back to the resource module.
            foreach (var kv in m_CachePool)
            {
                GameModule.Resource.UnloadAsset(kv.Key);
            }
            m_CachePool.Clear();
        }

        #region Dispose

        public void Dispose()
        {
            ClearCachePool();
        }

        #endregion
    }
}
