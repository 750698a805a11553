/*
 * Helpers that copy and convert map configuration and placement data. The config Copy overloads
 * return early on a null source and otherwise call Copy on the target with that source. The
 * PlaceData helpers build fresh PlaceData objects, either from another placement or from a place
 * config. CreateInitData turns a block config row into the BlockInitData used to set up a block.
 * ConvertDictToStringKey re-keys an int-valued dictionary by the keys' string form.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    public static class BattleDataUtil
    {
        /// <summary>
        /// A null config means nothing to copy, so the target is left as it was.
        /// </summary>
        public static void Copy(this MapSizeConfig mapSizeConfig, MapSizeConfig config)
        {
            if (config == null)
            {
                return;
            }

            if (mapSizeConfig == null)
            {
                mapSizeConfig = new MapSizeConfig();
            }

            mapSizeConfig.Copy(config);
        }

        /// <summary>
        /// Same pattern as the MapSizeConfig overload: returns early on a null source, otherwise
        /// calls Copy on the target.
        /// </summary>
        public static void Copy(this MapConstConfig mapConstConfig, MapConstConfig config)
        {
            if (config == null)
            {
                return;
            }

            if (mapConstConfig == null)
            {
                mapConstConfig = new MapConstConfig();
            }

            mapConstConfig.Copy(config);
        }

        public static void Copy(this MapPlaceConfig mapPlaceConfig, MapPlaceConfig config)
        {
            if (config == null)
            {
                return;
            }

            if (mapPlaceConfig == null)
            {
                mapPlaceConfig = new MapPlaceConfig();
            }

            mapPlaceConfig.Copy(config);
        }

        public static void Copy(this MapEntityConfig mapEntityConfig, MapEntityConfig config)
        {
            if (config == null)
            {
                return;
            }

            if (mapEntityConfig == null)
            {
                mapEntityConfig = new MapEntityConfig();
            }

            mapEntityConfig.Copy(config);
        }

        /// <summary>
        /// A null source returns early; otherwise Copy is called on the target.
        /// </summary>
        public static void Copy(this MapWinConfig mapWinConfig, MapWinConfig config)
        {
            if (config == null)
            {
                return;
            }

            if (mapWinConfig == null)
            {
                mapWinConfig = new MapWinConfig(true, new Dictionary<string, MapKillData>());
            }

            mapWinConfig.Copy(config);
        }

        /// <summary>
        /// Pos and Size are Vector2Int structs, so they are copied by value. PosList gets a new
        /// list, so moving cells in the copy does not touch the source's list.
        /// </summary>
        public static PlaceData Copy(this PlaceData placeData)
        {
            return new PlaceData()
            {
                Id = placeData.Id,
                EntityId = placeData.EntityId,
                Pos = placeData.Pos,
                Size = placeData.Size,
                IsOverlay = placeData.IsOverlay,
                PosList = new List<Vector2Int>(placeData.PosList),
            };
        }

        /// <summary>
        /// PosList is not set here; MapPlaceDTO.AddPlaceData clears it and fills it from Pos and
        /// Size.
        /// </summary>
        public static PlaceData ToPlaceData(this MapPlaceConfig config)
        {
            return new PlaceData()
            {
                Id = config.Id,
                EntityId = config.EntityId,
                Pos = config.Pos.ToVector2Int(),
                Size = config.Size.ToVector2Int(),
                IsOverlay = config.IsOverlay,
            };
        }

        /// <summary>
        /// Returns null for a null config. Each block_space dimension falls back to 1 when the
        /// array is null or too short. For example, block_space [2] gives ItemSizeX 2 and ItemSizeY
        /// 1, and a null array gives 1 by 1.
        /// </summary>
        public static BlockInitData CreateInitData(this BlockConfig config)
        {
            if (config == null)
            {
                return null;
            }

            // 创建并配置BlockInitData对象
            var initData = new BlockInitData()
            {
                ItemId = config.id.ToString(),
                BlockType = config.block_type,
                MaxHP = config.block_hp,
                ItemSizeX = config.block_space?.Length > 0 ? config.block_space[0] : 1,
                ItemSizeY = config.block_space?.Length > 1 ? config.block_space[1] : 1,
                DestroyType = config.destory_switch,
                HitSoundId = config.block_hit_audio,
                DestroySoundId = config.destory_audio,
                DestroyVibrate = config.destory_vibrate,
                DestroyVibratePhoneType = config.viration_level,
                DestroyAniEffect = config.destory_ani_effect
            };

            return initData;
        }

        /// <summary>
        /// For example, {1: 5, 2: 7} becomes {"1": 5, "2": 7}. If two keys give the same string,
        /// the one enumerated later overwrites the earlier value.
        /// </summary>
        public static Dictionary<string, int> ConvertDictToStringKey<TKey>(Dictionary<TKey, int> originalDict)
        {
            var convertedDict = new Dictionary<string, int>();
            foreach (var kv in originalDict)
            {
                // 使用 ToString() 将 TKey 转换为 string 作为新字典的键
                convertedDict[kv.Key.ToString()] = kv.Value;
            }

            return convertedDict;
        }
    }
}
