/*
 * Integer list filled from a JSON array and read as a Vector2Int from elements 0 and 1; a list
 * with fewer elements throws on access.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame
{
    /// <summary>
    /// json数组解析转vector2Int类型
    /// </summary>
    [System.Serializable]
    public class ListVector2Int : List<int>
    {
        public int x => this[0];
        public int y => this[1];
        public Vector2Int ToVector2Int()
        {
            return new Vector2Int(x, y);
        }
    }
}
