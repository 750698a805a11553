/*
 * Owns a battle's parts and drives them each frame. Systems, logics and event handles are each
 * kept in a dictionary keyed by their concrete type, so there is at most one registered instance
 * per type. Those that implement the update interfaces are also kept in lists that the frame
 * callbacks walk. Create sets Config and then runs InitConfig, InitData, InitSystem and the
 * awaited CreateBattleScene in that order, and subclasses fill in each step. Init hooks the Update
 * and LateUpdate listeners, and DoDispose unhooks them before the subclass's OnDispose tears the
 * parts down.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using UniFramework.Utils;
using DORMETRO.MapMaker;
using UnityEngine;

namespace BrickGame.Battle
{
    /// <summary>
    /// 此类及子类，只做战斗数据相关的操作
    /// UI与解耦等尽量放在上层：通过命令和事件派发逻辑。上层，也就是BattleScene
    /// 
    /// </summary>
    public abstract class BattleBase : IBattleSystemMgr
    {
        /// <summary>
        /// Holds one handle per type; storing a handle under a type already present replaces that
        /// entry.
        /// </summary>
        private readonly Dictionary<Type, IDisposable> m_EventHandleDict = new Dictionary<Type, IDisposable>();

        /// <summary>
        /// Null until a subclass assigns it, which is why the frame callbacks reach it through a
        /// null-conditional call.
        /// </summary>
        public MapSceneBase BattleScene { get; protected set; }

        public abstract IBattleConfigSystem ConfigSystem { get; }

        public abstract IBattleDataSystem DataSystem { get; }

        /// <summary>
        /// Assigned first in Create, so every later init step can read it.
        /// </summary>
        public BattleFullLevelConfig Config { get; private set; }

        /// <summary>
        /// Both are set in InitSystem, which runs after InitConfig and InitData, so they are still
        /// null while those two steps run.
        /// </summary>
        public BattleResSystem m_ResSystem { get; private set; }
        public BattleAudioSystem m_AudioSystem { get; private set; }

        public void Init()
        {
            // Frame callbacks start as soon as Init runs, even before Create builds any part; with
            // empty lists and a null scene they do nothing.
            GameObjectUtil.AddUpdateListener(OnUpdate);
            GameObjectUtil.AddLateUpdateListener(OnLateUpdate);
            OnInit();
        }

        /// <summary>
        /// Listener adapter that ignores the frame time and passes the work to the public virtual
        /// overload, which subclasses can override.
        /// </summary>
        private void OnUpdate(float time)
        {
            OnUpdate();
        }

        /// <summary>
        /// Each frame the scene runs first, then the systems, then the logics, and each list runs
        /// in the order its items were added.
        /// </summary>
        public virtual void OnUpdate()
        {
            BattleScene?.OnUpdate();
            
            // A List throws if it changes during foreach, so a system must not add or remove
            // update systems from inside its own OnUpdate.
            foreach (var system in m_UpdateSystemList)
            {
                system.OnUpdate();
            }

            foreach (var logic in m_UpdateLogicList)
            {
                logic.OnUpdate();
            }

        }

        /// <summary>
        /// Uses the same order as OnUpdate but is not virtual, so subclasses cannot change it.
        /// </summary>
        private void OnLateUpdate(float time)
        {
            BattleScene?.OnLateUpdate();

            foreach (var system in m_UpdateSystemList)
            {
                system.OnLateUpdate();
            }

            foreach (var logic in m_UpdateLogicList)
            {
                logic.OnLateUpdate();
            }
        }


        public void DoDispose()
        {
            // Removes the same method groups that Init added, so no frame callback reaches a
            // disposed battle.
            GameObjectUtil.RemoveUpdateListener(OnUpdate);
            GameObjectUtil.RemoveLateUpdateListener(OnLateUpdate);
            OnDispose();
        }

        /// <summary>
        /// The order matters: BattleNormal's CreateBattleScene loads the map through m_ResSystem,
        /// which exists only after InitSystem has run.
        /// </summary>
        public async UniTask Create(BattleFullLevelConfig config)
        {
            Config = config;

            InitConfig();
            InitData();
            InitSystem();

            await CreateBattleScene();

        }

        private void InitSystem()
        {
            m_ResSystem = this.CreateSystem<BattleResSystem>();
            m_AudioSystem = this.CreateSystem<BattleAudioSystem>();
        }

        protected abstract void OnInit();

        protected abstract void OnDispose();

        protected abstract void InitConfig();

        protected abstract void InitData();

        protected abstract UniTask CreateBattleScene();


        public abstract BattleMapConfig GetCurrentMapConfig();

        #region EventHandle


        /// <summary>
        /// 处理各类事件响应及注册，建议新建派生类集中处理。但不是必须。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected T CreateEventHandle<T>() where T : BattleEventHandle<T>, new()
        {
            // Init runs before Register, so the handle knows its battle before any event can reach
            // it. The handle is stored only after both calls return, so a throw from either leaves
            // it out of the dictionary.
            T eventHandle = new T();
            eventHandle.Init(this);
            eventHandle.Register();
            AddEventHandle<T>(eventHandle);
            return eventHandle;
        }

        protected void AddEventHandle<T>(T eventHandle) where T : BattleEventHandle<T>, new()
        {
            m_EventHandleDict[typeof(T)] = eventHandle;
        }

        protected T GetEventHandle<T>() where T : BattleEventHandle<T>, new()
        {
            // Throws KeyNotFoundException instead of returning null when no handle was stored
            // under exactly typeof(T); a base type does not match a derived one.
            if (m_EventHandleDict.TryGetValue(typeof(T), out var eventHandle))
            {
                return eventHandle as T;
            }

            throw new KeyNotFoundException($"EventHandle {typeof(T)} not found");
        }

        protected void RemoveEventHandle<T>() where T : BattleEventHandle<T>, new()
        {
            // Does nothing when the handle is absent. The handle is disposed before its entry is
            // dropped.
            if (m_EventHandleDict.TryGetValue(typeof(T), out var eventHandle))
            {
                eventHandle.Dispose();
                m_EventHandleDict.Remove(typeof(T));
            }
        }

        protected void RemoveAllEventHandle()
        {

            // A handle must not remove dictionary entries while it is disposing, because that
            // would change the collection being enumerated.
            foreach (var eventHandle in m_EventHandleDict.Values)
            {
                eventHandle.Dispose();
            }
            m_EventHandleDict.Clear();
        }

        #endregion EventHandle

        #region System

        /// <summary>
        /// Holds one system per concrete type. The list below keeps, in the order they were added,
        /// the systems that implement IBattleUpdateSystem.
        /// </summary>
        private readonly Dictionary<Type, IBattleSystem> m_SystemDict = new Dictionary<Type, IBattleSystem>();
        private readonly List<IBattleUpdateSystem> m_UpdateSystemList = new List<IBattleUpdateSystem>();

        public T CreateSystem<T>() where T : class, IBattleSystem, new()
        {
            T system = new T();
            // Init runs before the system is stored, so a system cannot find itself through
            // GetSystem during its own Init.
            system.Init(this);
            AddSystem<T>(system);
            return system;
        }

        public void AddSystem<T>(T system) where T : class, IBattleSystem, new()
        {
            m_SystemDict[typeof(T)] = system;
            if (system is IBattleUpdateSystem updateSystem)
                m_UpdateSystemList.Add(updateSystem);
        }

        /// <summary>
        /// Throws KeyNotFoundException when no system of exactly type T was added.
        /// </summary>
        public T GetSystem<T>() where T : class, IBattleSystem, new()
        {
            if (m_SystemDict.TryGetValue(typeof(T), out var system))
            {
                return system as T;
            }

            throw new KeyNotFoundException($"System {typeof(T)} not found");
        }

        /// <summary>
        /// Removes the system from the dictionary and, for an update system, from
        /// m_UpdateSystemList, so it is no longer updated.
        /// </summary>
        public void RemoveSystem<T>() where T : class, IBattleSystem, new()
        {
            if (m_SystemDict.TryGetValue(typeof(T), out var system))
            {
                system.Dispose();
                m_SystemDict.Remove(typeof(T));
                if (system is IBattleUpdateSystem updateSystem)
                    m_UpdateSystemList.Remove(updateSystem);
            }
        }

        /// <summary>
        /// Disposes every system in the dictionary and then empties the dictionary.
        /// </summary>
        public void RemoveAllSystem()
        {
            foreach (var system in m_SystemDict.Values)
            {
                system.Dispose();
            }
            m_SystemDict.Clear();
        }

        #endregion System

        #region Logic

        /// <summary>
        /// Holds one logic per concrete type. The list below keeps the IUpdateLogic ones, and its
        /// order is the per-frame order for logics.
        /// </summary>
        private readonly Dictionary<Type, IBattleLogic> m_LogicDict = new Dictionary<Type, IBattleLogic>();
        private readonly List<IUpdateLogic> m_UpdateLogicList = new List<IUpdateLogic>();

        /// <summary>
        /// 逻辑层 提供update和绑定响应
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T CreateLogic<T>() where T : class, IBattleLogic, new()
        {
            T logic = new T();
            // As with systems, Init runs with this battle before the logic is stored.
            logic.Init(this);
            AddLogic<T>(logic);
            return logic;
        }

        public void AddLogic<T>(T logic) where T : class, IBattleLogic, new()
        {
            m_LogicDict[typeof(T)] = logic;

            if (logic is IUpdateLogic updateLogic)
                m_UpdateLogicList.Add(updateLogic);
        }

        /// <summary>
        /// Throws KeyNotFoundException when no logic of exactly type T was added.
        /// </summary>
        public T GetLogic<T>() where T : class, IBattleLogic, new()
        {
            if (m_LogicDict.TryGetValue(typeof(T), out var logic))
            {
                return logic as T;
            }

            throw new KeyNotFoundException($"Logic {typeof(T)} not found");
        }

        /// <summary>
        /// Does nothing when the logic is absent. Otherwise it disposes the logic and takes it out
        /// of both the dictionary and the update list.
        /// </summary>
        public void RemoveLogic<T>() where T : class, IBattleLogic, new()
        {
            if (m_LogicDict.TryGetValue(typeof(T), out var logic))
            {
                logic.Dispose();
                m_LogicDict.Remove(typeof(T));
                if (logic is IUpdateLogic updateLogic)
                    m_UpdateLogicList.Remove(updateLogic);
            }
        }

        /// <summary>
        /// Disposes every logic in the dictionary and then empties the dictionary.
        /// </summary>
        public void RemoveAllLogic()
        {
            foreach (var logic in m_LogicDict.Values)
            {
                logic.Dispose();
            }
            m_LogicDict.Clear();
        }

        #endregion Logic
    }
}
