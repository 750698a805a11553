/*
 * Builds a map's win condition: the number of kills needed per entity id. Init either counts every
 * placement in the given MapPlaceDTO when IsAllKill is set, or keeps the config's entries whose
 * KillNum is above zero. OnCopyData copies the kill table from another DTO through
 * CollectionsUtils.CopyDictionary.
 */
using System.Collections.Generic;
using UniFramework.Utils;

namespace BrickGame.Battle
{
    public class MapWinDTO : MapDTOBase<MapWinDTO>
    {
        public bool IsAllKill { get; private set; }

        public Dictionary<string, MapKillData> KillList;

        public void Init(MapWinConfig winConfig, MapPlaceDTO placeDTO)
        {
            IsAllKill = winConfig.IsAllKill;
            KillList = new Dictionary<string, MapKillData>();
            // All-kill means every placed instance must die. For example, three placements with
            // EntityId "A" give "A" a KillNum of 3.
            if (winConfig.IsAllKill)
            {
                foreach (var data in placeDTO.Data)
                {
                    var entityId = data.EntityId;
                    if (!KillList.ContainsKey(entityId))
                    {
                        KillList[entityId] = new MapKillData()
                        {
                            EntityId = data.EntityId,
                            KillNum = 0,
                        };
                    }

                    // The entry is read, incremented and stored back under its key.
                    var mapKillData = KillList[entityId];
                    mapKillData.KillNum += 1;
                    KillList[entityId] = mapKillData;
                }
            }
            else
            {
                foreach (var kv in winConfig.KillList)
                {
                    // Entries that need no kills are left out, so KillList holds only real
                    // targets.
                    if (kv.Value.KillNum > 0)
                    {
                        KillList.Add(kv.Key, kv.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing: KillList and IsAllKill stay as they are until the next Init or copy.
        /// </summary>
        public override void Clear()
        {
        }

        protected override void OnCopyData(MapWinDTO dto)
        {
            KillList = CollectionsUtils.CopyDictionary(dto.KillList);
            IsAllKill = dto.IsAllKill;
        }
    }
}
