/*
 * Keeps one shared instance per config accessor type in a static dictionary. Init scans the
 * executing assembly with reflection and builds every concrete IConfigAccessor that is not marked
 * IAbsolute, runs its Init and registers it. Types marked IAbsolute are built, initialized and
 * registered lazily by GetConfigAccessor on first request. Init must therefore run before any
 * non-IAbsolute accessor is requested, or GetConfigAccessor returns null for it. GetConfigCatalog
 * looks catalogs up in a second dictionary, and on a miss builds a new one and runs its Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cysharp.Threading.Tasks;
using Excel2Json;
using LogUtility;
using Newtonsoft.Json;
using UnityEngine;

namespace BrickGame
{
    public class ConfigMgr
    {
        private static readonly Dictionary<Type, IConfigAccessor> m_ConfigAccessorDict = new();
        private static readonly Dictionary<Type, IConfigCatalog> m_ConfigCatalogDict = new();

        /// <summary>
        /// Each property does a fresh dictionary lookup on every read; nothing is cached here.
        /// </summary>
        public static BattleFullLevelConfigAccessor BattleFullLevelConfigAccessor => GetConfigAccessor<BattleFullLevelConfigAccessor>();
        public static BattleLevelConfigAccessor BattleLevelConfigAccessor => GetConfigAccessor<BattleLevelConfigAccessor>();
        public static BattleMapConfigAccessor BattleMapConfigAccessor => GetConfigAccessor<BattleMapConfigAccessor>();
        public static DefaultConfigAccessor DefaultConfigAccessor => GetConfigAccessor<DefaultConfigAccessor>();
        public static BlockConfigAccessor BlockConfigAccessor => GetConfigAccessor<BlockConfigAccessor>();
        public static ArtResConfigAccessor ArtResConfigAccessor => GetConfigAccessor<ArtResConfigAccessor>();
        
        /// <summary>
        /// 初始化Config模块
        /// </summary>
        public static void Init()
        {
            Debug.Log($"ConfigMgr Init");
            InitJsonConfig();
        }

        /// <summary>
        /// 获取Config数据集(对应子类必须要声明且需要写构造函数)
        /// </summary>
        public static T GetConfigAccessor<T>() where T : class, IConfigAccessor
        {
            // Returns null when type T was never registered. Accessors marked IAbsolute are left out
            // by InitJsonConfig and are built and registered here on first use.
            T result = null;
            if (m_ConfigAccessorDict.TryGetValue(typeof(T), out IConfigAccessor accessor))
            {
                result = accessor as T;
            }
            else if (typeof(IAbsolute).IsAssignableFrom(typeof(T)))
            {
                // Activator.CreateInstance needs a public parameterless constructor on T.
                result = (T)Activator.CreateInstance(typeof(T));
                result.Init();
                // Registration happens after Init, so an Init that throws leaves nothing
                // registered and the next call tries again.
                m_ConfigAccessorDict.Add(typeof(T), result);
            }
            return result;
        }

        /// <summary>
        /// 获取Config索引集(对应子类必须要声明且需要写构造函数)
        /// </summary>
        public static T GetConfigCatalog<T>() where T : class, IConfigCatalog, new()
        {
            T result = null;
            if (m_ConfigCatalogDict.TryGetValue(typeof(T), out IConfigCatalog catalog))
            {
                result = catalog as T;
            }
            else
            {
                // On a miss a new T is built with its parameterless constructor and its Init runs
                // before it is returned.
                result = new T();
                result.Init();
            }
            
            return result;
        }

        /// <summary>
        /// 初始化Json格式的Config数据集
        /// </summary>
        private static void InitJsonConfig()
        {
            Type[] types = Assembly.GetExecutingAssembly().GetTypes();
            // Keeps only concrete classes, leaving out interfaces, abstract bases and any type
            // marked IAbsolute.
            var accessorTypes = types.Where(t => typeof(IConfigAccessor).IsAssignableFrom(t)
                                                     && t.IsInterface == false
                                                     && t.IsAbstract == false
                                                     && !typeof(IAbsolute).IsAssignableFrom(t));
            // Select is deferred, so each instance is created as the foreach below reaches it.
            IEnumerable<IConfigAccessor> Configs = accessorTypes.Select(Activator.CreateInstance).Cast<IConfigAccessor>();
            foreach (IConfigAccessor ConfigAccessor in Configs)
            {
                ConfigAccessor.Init();
                // Keyed by runtime type. If InitJsonConfig runs again, TryAdd keeps the earlier
                // instances, and the newly built ones are discarded after their Init.
                m_ConfigAccessorDict.TryAdd(ConfigAccessor.GetType(), ConfigAccessor);
            }
        }
    }
}
