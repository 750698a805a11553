/*
 * Singleton that creates one instance of each concrete DataBase subclass in the executing assembly
 * and batches their saves. Tables call SaveRequest when they change, and requests are kept once
 * per type. TrySave writes them on a 30-second timer, when the app pauses, on quit, or through
 * SaveNow. The static properties fetch typed tables from the singleton. Init must run before any
 * table is read, as LauncherState ensures, because GetData returns null for unregistered types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BrickGame.GameItem;
using UnityEngine;
using UniFramework;
using UniFramework.Utils;
using UniFramework.Event;

namespace BrickGame
{
    public class DataManager : SingleInstance<DataManager>
    {
        // 存档管理者
        private readonly Dictionary<Type, DataBase> m_DataDict = new Dictionary<Type, DataBase>();
        private readonly Dictionary<Type, Action> m_SaveFuncDict = new Dictionary<Type, Action>();
        private readonly Stack<Type> m_SaveRequest = new Stack<Type>();

        public static UserDataTable UserDataTable => SingleInstance<DataManager>.Instance.GetData<UserDataTable>();
        public static ItemDataTable ItemDataTable => SingleInstance<DataManager>.Instance.GetData<ItemDataTable>();
        public static BattleDataTable BattleDataTable => SingleInstance<DataManager>.Instance.GetData<BattleDataTable>();
        public static SettingDataTable SettingDataTable => SingleInstance<DataManager>.Instance.GetData<SettingDataTable>();
        public static GMDataTable GMDataTable => SingleInstance<DataManager>.Instance.GetData<GMDataTable>();
        public static GunDataTable GunDataTable => SingleInstance<DataManager>.Instance.GetData<GunDataTable>();        
        public static GameItemDataTable GameItemDataTable => SingleInstance<DataManager>.Instance.GetData<GameItemDataTable>();
        
        //每30 秒保存一次数据
        private const float kSaveInterval = 30f;
        private float m_TimeSinceSave = 0;
        
        public void Init()
        {
            Debug.Log("DataManager Init Start");
            m_SaveFuncDict.Clear();
            m_SaveRequest.Clear();
            RegisterData();
            AddEvent();
            Debug.Log("DataManager Init Finished");
        }

        private void AddEvent()
        {
            GameEvent.AddEventListener<bool>(AppEvent.s_ApplicationPause,OnApplicationPause);
            GameEvent.AddEventListener(AppEvent.s_ApplicationQuit,OnApplicationQuit);
            
            GameObjectUtil.AddUpdateListener(OnUpdate);
        }

        private void RegisterData()
        {
            // Reflection finds each non-abstract, non-interface type assignable to DataBase.
            // Activator.CreateInstance requires each of them to have a public parameterless
            // constructor.
            var types = Assembly.GetExecutingAssembly().GetTypes()
                .Where(t => typeof(DataBase).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract);
            foreach (var dataTable in types.Select(Activator.CreateInstance).Cast<DataBase>())
            {
                dataTable.Init(this);
                m_DataDict.TryAdd(dataTable.GetType(), dataTable);
            }
        }

        public T GetData<T>() where T : DataBase
        {
            T result = null;
            // The lookup uses the exact runtime type, so asking for a base type returns null.
            if (m_DataDict.TryGetValue(typeof(T), out DataBase data))
            {
                result = data as T;
            }
            return result;
        }

        public void SaveNow()
        {
            TrySave();
        }
        
        public void RegisterSaveFunc(Type type, Action saveFunc)
        {
            m_SaveFuncDict.TryAdd(type, saveFunc);
        }
        // 发送存档请求
        public void SaveRequest(Type type)
        {
            // Contains scans the stack, so a type is queued at most once between saves, and a
            // table marked many times is written once.
            if (!m_SaveRequest.Contains(type))
            {
                m_SaveRequest.Push(type);
            }
        }
        
        private void TrySave()
        {
            // Requests are popped last-requested first. Each popped type needs a registered save
            // function, or the dictionary indexer throws.
            while (m_SaveRequest.Count > 0)
            {
                m_SaveFuncDict[m_SaveRequest.Pop()].Invoke();
            }
        }
        
        private void OnApplicationPause(bool isPause)
        {
            // Saves only when the app is pausing, not when it resumes.
            if (isPause)
            {
                TrySave();
            }
        }
        
        private void OnApplicationQuit()
        {
            TrySave();
        }

        private void OnUpdate(float deltaTime)
        {
            // Accumulates frame time. For example, at 60 fps about 1800 frames pass before the
            // 30-second save.
            m_TimeSinceSave+=Time.deltaTime;
            if (m_TimeSinceSave >= kSaveInterval)
            {
                // The timer resets to zero instead of subtracting the interval, so time past 30
                // seconds is not carried over.
                m_TimeSinceSave=0;
                TrySave();
            }
        }
    }
}
