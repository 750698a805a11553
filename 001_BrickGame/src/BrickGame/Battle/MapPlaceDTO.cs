/*
 * Holds a map's placements and two cell grids for finding which placement covers a cell. Layer 1
 * (MapDict) holds normal placements and layer 2 (MapDictLayer2) holds overlay ones. Each grid maps
 * x, then y, to a placement Id. AddPlaceData and RemovePlaceData keep Data, DataDict and the grids
 * in step, and AddPlaceData rebuilds PosList from Pos and Size. Queries read the grids by cell,
 * row, column or coverage, and the CheckPosCanAdd methods test whether cells are free. OnCopyData
 * copies each placement and adds it again, so the grids are rebuilt rather than shared.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace BrickGame.Battle
{
    public class MapPlaceDTO : MapDTOBase<MapPlaceDTO>
    {
        /// <summary>
        /// Placements in the order they were added. A duplicate Id stays in this list twice, while
        /// DataDict keeps only the last one.
        /// </summary>
        public List<PlaceData> Data { get; } = new List<PlaceData>();

        public Dictionary<string, PlaceData> DataDict { get; } = new Dictionary<string, PlaceData>();

        public Dictionary<int, Dictionary<int, string>> MapDict { get; } =
            new Dictionary<int, Dictionary<int, string>>();

        public Dictionary<int, Dictionary<int, string>> MapDictLayer2 { get; } =
            new Dictionary<int, Dictionary<int, string>>();

        /// <summary>
        /// A missing Id is replaced with a new GUID so the placement can be stored in the
        /// dictionary and the grid. The Id is written back into the object the caller passed in.
        /// </summary>
        public void AddPlaceData(PlaceData placeData)
        {
            if (string.IsNullOrEmpty(placeData.Id))
            {
                placeData.Id = System.Guid.NewGuid().ToString();
            }

            Data.Add(placeData);
            DataDict[placeData.Id] = placeData;
            RefreshPosList(placeData);
        }

        /// <summary>
        /// Any previous PosList is thrown away and rebuilt from Pos and Size. For example, Pos
        /// (1,2) with Size (2,1) fills (1,2) and (2,2). If a cell already holds an Id, the newer
        /// placement overwrites it.
        /// </summary>
        private void RefreshPosList(PlaceData placeData)
        {
            placeData.PosList.Clear();

            var targetDict = GetTargetDict(placeData.IsOverlay);

            for (var i = 0; i < placeData.Size.x; i++)
            {
                for (var j = 0; j < placeData.Size.y; j++)
                {
                    var pos = new Vector2Int(placeData.Pos.x + i, placeData.Pos.y + j);
                    if (!targetDict.ContainsKey(pos.x))
                    {
                        targetDict[pos.x] = new Dictionary<int, string>();
                    }

                    targetDict[pos.x][pos.y] = placeData.Id;
                    placeData.PosList.Add(pos);
                }
            }
        }

        /// <summary>
        /// An unknown Id is ignored. The grid cells are found through the placement's PosList, so
        /// PosList must still match the cells it was added with.
        /// </summary>
        public void RemovePlaceData(string placeId)
        {
            if (!DataDict.TryGetValue(placeId, out var data))
            {
                return;
            }

            Data.Remove(data);
            DataDict.Remove(placeId);
            RemoveFromGrid(data, GetTargetDict(data.IsOverlay));
        }

        /// <summary>
        /// Empty y maps are removed, so a column key exists only while it holds at least one cell.
        /// </summary>
        private void RemoveFromGrid(PlaceData data, Dictionary<int, Dictionary<int, string>> targetDict)
        {
            foreach (var pos in data.PosList)
            {
                if (targetDict.TryGetValue(pos.x, out var yDict) && yDict.ContainsKey(pos.y))
                {
                    yDict.Remove(pos.y);
                    if (yDict.Count == 0)
                    {
                        targetDict.Remove(pos.x);
                    }
                }
            }
        }

        /// <summary>
        /// The default case checks layer 2 first, so an overlay placement hides the normal one
        /// under the same cell.
        /// </summary>
        public string GetEntityIdOnPos(int x, int y, MapPlacePosType mapPlacePosType)
        {
            switch (mapPlacePosType)
            {
                case MapPlacePosType.Layer1:
                    return GetEntityIdFromDict(x, y, MapDict);

                case MapPlacePosType.Layer2:
                    return GetEntityIdFromDict(x, y, MapDictLayer2);

                default:
                    return GetEntityIdFromDict(x, y, MapDictLayer2) ?? GetEntityIdFromDict(x, y, MapDict);
            }
        }

        /// <summary>
        /// Returns null when the column or the cell is empty.
        /// </summary>
        private string GetEntityIdFromDict(int x, int y, Dictionary<int, Dictionary<int, string>> dict)
        {
            if (dict.TryGetValue(x, out var yDict))
            {
                return yDict.GetValueOrDefault(y);
            }

            return null;
        }

        /// <summary>
        /// Ids that cover row y, with no duplicates. In the default case, layer 1 ids come before
        /// layer 2 ids.
        /// </summary>
        public List<string> GetEntityIdListOnY(int y, MapPlacePosType posType)
        {
            var idList = new List<string>();
            switch (posType)
            {
                case MapPlacePosType.Layer1:
                    SearchYAxis(y, MapDict, idList);
                    break;

                case MapPlacePosType.Layer2:
                    SearchYAxis(y, MapDictLayer2, idList);
                    break;

                default:
                    SearchYAxis(y, MapDict, idList);
                    SearchYAxis(y, MapDictLayer2, idList);
                    break;
            }

            return idList;
        }

        public List<string> GetEntityIdListOnX(int x, MapPlacePosType posType)
        {
            var idList = new List<string>();
            switch (posType)
            {
                case MapPlacePosType.Layer1:
                    SearchXAxis(x, MapDict, idList);
                    break;

                case MapPlacePosType.Layer2:
                    SearchXAxis(x, MapDictLayer2, idList);
                    break;

                default:
                    SearchXAxis(x, MapDict, idList);
                    SearchXAxis(x, MapDictLayer2, idList);
                    break;
            }

            return idList;
        }

        /// <summary>
        /// Only overlay placements can have blocks under them, so for an unknown or non-overlay Id
        /// the list is empty. One block under several cells appears once per cell.
        /// </summary>
        public List<string> GetBlockUnderBlock(string placeId)
        {
            var blocks = new List<string>();
            if (!DataDict.TryGetValue(placeId, out var data))
            {
                return blocks;
            }

            if (!data.IsOverlay)
            {
                return blocks;
            }

            foreach (var pos in data.PosList)
            {
                var entityId = GetEntityIdOnPos(pos.x, pos.y, MapPlacePosType.Layer1);
                if (entityId != null)
                {
                    blocks.Add(entityId);
                }
            }

            return blocks;
        }

        /// <summary>
        /// 检查是否被覆盖 - 基于点坐标的逐点检查
        /// </summary>
        public bool CheckIsBlockBeCover(string placeId)
        {
            if (!DataDict.TryGetValue(placeId, out var data))
            {
                return false;
            }

            if (data.IsOverlay)
            {
                return false;
            }

            foreach (var pos in data.PosList)
            {
                if (!MapDictLayer2.ContainsKey(pos.x) || !MapDictLayer2[pos.x].ContainsKey(pos.y))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Tests the placement's current PosList moved by the offset, and looks only at its own
        /// layer. Cells it already holds are not counted as blocked, so a placement can shift onto
        /// its own old cells. For example, moving a 2x1 block at (0,0) by (1,0) passes if (2,0) is
        /// free.
        /// </summary>
        public bool CheckPosCanAdd(PlaceData placeData, int offsetX = 0, int offsetY = 0)
        {
            var targetDict = GetTargetDict(placeData.IsOverlay);
            foreach (var pos in placeData.PosList)
            {
                var newX = pos.x + offsetX;
                var newY = pos.y + offsetY;
                if (targetDict.TryGetValue(newX, out var yDict))
                {
                    if (yDict.TryGetValue(newY, out var entityId) && entityId != placeData.Id)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the origin cell on its own, so that cell is still checked when targetSize has a
        /// zero dimension and the loop runs no times.
        /// </summary>
        public bool CheckPosCanAddWithSize(Vector2Int pos, Vector2Int targetSize, bool isOverlay)
        {
            var targetDict = GetTargetDict(isOverlay);

            if (targetDict.TryGetValue(pos.x, out var yDict) && yDict.ContainsKey(pos.y))
            {
                return false;
            }

            for (int i = 0; i < targetSize.x; i++)
            {
                for (int j = 0; j < targetSize.y; j++)
                {
                    int currentX = pos.x + i;
                    int currentY = pos.y + j;

                    if (targetDict.TryGetValue(currentX, out yDict) && yDict.ContainsKey(currentY))
                    {
                        return false;
                    }

                    // A normal placement may not go under an overlay cell, but an overlay
                    // placement may be put over a normal one.
                    if (!isOverlay && MapDictLayer2.TryGetValue(currentX, out yDict) && yDict.ContainsKey(currentY))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private Dictionary<int, Dictionary<int, string>> GetTargetDict(bool isOverlay)
        {
            return isOverlay ? MapDictLayer2 : MapDict;
        }

        private void SearchYAxis(int y, Dictionary<int, Dictionary<int, string>> dict, List<string> result)
        {
            // result.Contains keeps each Id once even when it covers several cells, at the cost of
            // a linear scan per cell.
            IterateYAxis(y, dict, entityId =>
            {
                if (!result.Contains(entityId))
                {
                    result.Add(entityId);
                }
            });
        }

        private void SearchXAxis(int x, Dictionary<int, Dictionary<int, string>> dict, List<string> result)
        {
            IterateXAxis(x, dict, entityId =>
            {
                if (!result.Contains(entityId))
                {
                    result.Add(entityId);
                }
            });
        }

        private void IterateXAxis(int x, Dictionary<int, Dictionary<int, string>> dict, System.Action<string> action)
        {
            // 遍历X轴方向的所有Y坐标
            if (dict.TryGetValue(x, out var xDict))
            {
                foreach (var entityId in xDict.Values)
                {
                    action.Invoke(entityId);
                }
            }
        }

        /// <summary>
        /// Rows are not indexed, so every column is visited to find cells at y.
        /// </summary>
        private void IterateYAxis(int y, Dictionary<int, Dictionary<int, string>> dict, System.Action<string> action)
        {
            // 遍历Y轴方向的所有X坐标
            foreach (var kv in dict)
            {
                if (kv.Value.TryGetValue(y, out var entityId))
                {
                    action.Invoke(entityId);
                }
            }
        }

        /// <summary>
        /// True when the stored entry for this Id is a different object, for example a copy from
        /// PlaceData.Copy. An Id that was never added throws KeyNotFoundException.
        /// </summary>
        public bool CheckIsCopy(PlaceData placeData)
        {
            return DataDict[placeData.Id] != placeData;
        }

        public override void Clear()
        {
            Data.Clear();
            DataDict.Clear();
            MapDict.Clear();
            MapDictLayer2.Clear();
        }

        protected override void OnCopyData(MapPlaceDTO source)
        {
            // Clears first so the copy ends up with only the source's placements. Each copy keeps
            // its Id, and AddPlaceData rebuilds its cells in this DTO's grids.
            this.Clear();
            foreach (var data in source.Data)
            {
                var copyData = data.Copy();
                this.AddPlaceData(copyData);
            }
        }
    }
}
