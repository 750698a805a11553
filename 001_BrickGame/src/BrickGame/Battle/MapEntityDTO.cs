/*
 * Keeps entities both in an ordered list and in a dictionary by Id, and AddData and
 * RemoveEntityData update both together.
 */
using System.Collections.Generic;

namespace BrickGame.Battle
{
    public class MapEntityDTO : MapDTOBase<MapEntityDTO>, IBattleData
    {
        public readonly List<EntityData> Data = new();
        public readonly Dictionary<string, EntityData> DataDict = new();

        public void AddData(EntityData entityData)
        {
            Data.Add(entityData);
            // Adding an Id already present replaces the dictionary entry but appends to the list
            // again, so Data can hold more items than DataDict.
            DataDict[entityData.Id] = entityData;
        }

        public void RemoveEntityData(string entityId)
        {
            EntityData removeData;
            if (!DataDict.TryGetValue(entityId, out removeData))
            {
                return;
            }
            Data.Remove(removeData);
            DataDict.Remove(entityId);
        }

        protected override void OnCopyData(MapEntityDTO source)
        {
            // Clears first, so the copy replaces existing entities instead of adding to them.
            Clear();
            foreach (var entityData in source.Data)
            {
                var newEntityData = entityData.CopyData(entityData);
                AddData(newEntityData);
            }
        }

        public override void Clear()
        {
            Data.Clear();
            DataDict.Clear();
        }
    }
}
