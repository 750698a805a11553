/*
 * Plain x and y integer pair that JSON objects deserialize into, converted to Vector2Int on
 * demand.
 */
using System;
using UnityEngine;

namespace BrickGame
{
    /// <summary>
    /// json数组解析转vector2Int类型
    /// </summary>
    [Serializable]
    public class SerializableVector2Int
    {
        public int x;
        public int y;
        public Vector2Int ToVector2Int()
        {
            return new Vector2Int(x, y);
        }
    }
}
