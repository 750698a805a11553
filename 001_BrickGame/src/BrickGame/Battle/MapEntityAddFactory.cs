/*
 * Hands out the add controller for each add type. The table is built lazily on the first call and
 * holds one shared instance for each of Normal, Recover and Preview. An unregistered type logs an
 * error and returns null, so callers must check the result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    public static class MapEntityAddFactory
    {
        private static Dictionary<MapConst.AddEntityType, IMapEntityAddCtrl> m_AddTypeDict;

        public static IMapEntityAddCtrl GetAddCtrl(MapConst.AddEntityType type)
        {
            Init();
            if (!m_AddTypeDict.TryGetValue(type,out var controller))
            {
                Debug.LogError($"MapEntityAddFactory没有注册对应的类型：{type}");
                return null;
            }

            return controller;
        }

        private static void Init()
        {
            if (m_AddTypeDict == null)
            {
                m_AddTypeDict = new Dictionary<MapConst.AddEntityType, IMapEntityAddCtrl>()
                {
                    { MapConst.AddEntityType.Normal, new MapEntityAddNormalCtrl()},
                    { MapConst.AddEntityType.Recover, new MapEntityAddRecoverCtrl()},
                    { MapConst.AddEntityType.Preview, new MapEntityAddPreviewCtrl()},
                };
            }
        }
    }
}
