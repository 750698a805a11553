/*
 * Map data classes that can be built from JSON and copied, plus the weapon config row.
 * MapConfigBase<T> is parameterised by its own subclass, so CtorFromJson returns the concrete type
 * and Copy takes it. Copy serialises the source, parses a fresh T and passes it to OnCopyData,
 * where each subclass assigns its own fields onto itself. The subclasses cover map constants,
 * entities, placements, map size and win conditions.
 */
using System.Collections.Generic;
using BrickGame.Battle;
using GunAssembly;
using UniFramework.Utils;

namespace BrickGame
{
    public abstract class MapConfigBase<T> where T : MapConfigBase<T>
    {
        protected abstract void OnCopyData(T dto);
        
        public void Copy(T source)
        {
            // Builds a separate T from the source's JSON, so OnCopyData assigns from that new
            // object rather than from source itself.
            var dto = JsonUtil.ToObject<T>(JsonUtil.ToString(source));
            OnCopyData(dto);
        }
        
        public static T CtorFromJson(string jsonString)
        {
            // Static factory that builds a new T straight from JSON without running OnCopyData.
            return JsonUtil.ToObject<T>(jsonString);
        }
    }
    
    [System.Serializable]
    public class MapConstConfig : MapConfigBase<MapConstConfig>
    {
        public int BallNum;
        public float BallSize;
        public float BallShotLerpTime;
        public float BallSpeed;
        public float SpeedUpWaitTime;
        public float BallSpeedUp;
        public float AnimSpeedUp;
        public float DeathAngleChange;
        public int MapBottomBlankHeight;
        
        /// <summary>
        /// Assigns all nine ball, speed-up and layout fields from the parsed copy onto this
        /// instance.
        /// </summary>
        protected override void OnCopyData(MapConstConfig config)
        {
            BallNum = config.BallNum;
            BallSize = config.BallSize;
            BallShotLerpTime = config.BallShotLerpTime;
            BallSpeed = config.BallSpeed;
            SpeedUpWaitTime = config.SpeedUpWaitTime;
            BallSpeedUp = config.BallSpeedUp;
            AnimSpeedUp = config.AnimSpeedUp;
            DeathAngleChange = config.DeathAngleChange;
            MapBottomBlankHeight = config.MapBottomBlankHeight;
        }
    }

    [System.Serializable]
    public class MapEntityConfig : MapConfigBase<MapEntityConfig>
    {
        public string Id;
        public int BlockId;
        public int HP;

        protected override void OnCopyData(MapEntityConfig dto)
        {
            Id = dto.Id;
            BlockId = dto.BlockId;
            HP = dto.HP;
        }
    }

    [System.Serializable]
    public class MapPlaceConfig : MapConfigBase<MapPlaceConfig>
    {
        public string Id;
        public string EntityId;
        public SerializableVector2Int Pos;
        public ListVector2Int Size;
        public bool IsOverlay;
        
        protected override void OnCopyData(MapPlaceConfig dto)
        {
            Id = dto.Id;
            EntityId = dto.EntityId;
            Pos = dto.Pos;
            Size = dto.Size;
            IsOverlay = dto.IsOverlay;
        }
    }

    public class MapSizeConfig : MapConfigBase<MapSizeConfig>
    {
        public string MapName;
        public int MapHeight;
        public int MapWidth;
        public int BattleHeight;
        public float MapDifficulty;
        public List<float> ColumDamage;
        
        protected override void OnCopyData(MapSizeConfig config)
        {
            MapName = config.MapName;
            MapName = config.MapName;
            MapHeight = config.MapHeight;
            MapWidth = config.MapWidth;
            BattleHeight = config.BattleHeight;
            MapDifficulty = config.MapDifficulty;
            // ColumDamage takes the list reference from the parsed copy that Copy created.
            ColumDamage = config.ColumDamage;
        }

    }

    [System.Serializable]
    public class MapWinConfig : MapConfigBase<MapWinConfig>
    {
        /// <summary>
        /// The private setter means only the constructor and OnCopyData set IsAllKill.
        /// </summary>
        public bool IsAllKill { get; private set; }

        public Dictionary<string, MapKillData> KillList;


        public MapWinConfig(bool isAllKill, Dictionary<string, MapKillData> killList)
        {
            IsAllKill = isAllKill;
            KillList = killList;
        }
        protected override void OnCopyData(MapWinConfig config)
        {
            KillList = CollectionsUtils.CopyDictionary(config.KillList);
            IsAllKill = config.IsAllKill;
        }
    }
    
    /// <summary>
    /// Config row for a weapon: sprite and prefab names, mode path id, part count and part id list,
    /// auto-fire switch, y offset, target id, size and an econ id.
    /// </summary>
    public class WeaponConfig
    {
        public int id;
        
        public string name;
        
        public string sprite_name;
        
        public string prefab_name;
        
        public int mode_path_id;
        
        public int part_count;
        
        public bool fire_auto;
        
        public float y_offset;
        
        public int target_id;
        
        public WeaponSize gun_size;
        
        public int get_econ_id;

        public int[] part_list;
    }
}
