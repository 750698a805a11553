/*
 * Geometry helpers for a PlaceData's grid rectangle: shifting all of its cells by an offset and
 * listing the rectangle's corner cells. Only the PlaceData itself changes; any MapPlaceDTO grid
 * that holds the placement is not updated by these methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    public static class BattleEntityUtil
    {
        /// <summary>
        /// 改变PlaceData的坐标
        /// </summary>
        public static void ChangePlaceDataPos(this PlaceData placeData, int offsetX, int offsetY)
        {
            placeData.Pos.x += offsetX;
            placeData.Pos.y += offsetY;
            // Vector2Int is a struct, so each list element is read, changed and written back;
            // changing the local copy alone would leave the list unchanged.
            for (var i = 0; i < placeData.PosList.Count; i++)
            {
                var pos = placeData.PosList[i];
                pos.x += offsetX;
                pos.y += offsetY;
                placeData.PosList[i] = pos;
            }
        }

        /// <summary>
        /// 获取PlaceData数据顶点
        /// </summary>
        public static List<Vector2Int> GetCorners(this PlaceData placeData)
        {
            // The corners are inclusive cell coordinates, hence the -1. For example, Pos (2,3)
            // with Size (3,2) gives (2,3), (2,4), (4,4), (4,3). A size of 1 on an axis makes
            // corners repeat.
            return new List<Vector2Int>()
            {
                new Vector2Int(placeData.Pos.x, placeData.Pos.y),
                new Vector2Int(placeData.Pos.x, placeData.Pos.y + placeData.Size.y - 1),
                new Vector2Int(placeData.Pos.x + placeData.Size.x - 1, placeData.Pos.y + placeData.Size.y - 1),
                new Vector2Int(placeData.Pos.x + placeData.Size.x - 1, placeData.Pos.y),
            };
        }
    }
}
