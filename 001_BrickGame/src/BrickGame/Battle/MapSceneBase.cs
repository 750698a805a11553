/*
 * Unity base component for a battle map scene. It stores the battle given to Init, creates
 * controllers as child objects keyed by their type, and returns them by type. Awake fetches the
 * shared Physics2dUpdater, and subclasses do their own setup in OnInit.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using UniFramework.Utils;
using UnityEngine;

namespace BrickGame.Battle
{
    public abstract class MapSceneBase : MonoBehaviour
    {
        protected BattleBase m_Battle;

        protected Physics2dUpdater m_Physics2dUpdater;
        public MapCamera MapCamera { get; protected set; }

        protected readonly Dictionary<Type, BattleMapController> m_ControllerDict =
            new();

        private void Awake()
        {
            m_Physics2dUpdater = SingleMonoInstance<Physics2dUpdater>.Instance;
        }

        protected T CreateController<T>() where T : BattleMapController
        {
            var ctrGo = new GameObject(typeof(T).Name);
            T controller = ctrGo.AddComponent<T>();
            controller.transform.SetParent(transform);
            // Init sets m_Battle before OnInit, so controllers created from OnInit receive the
            // battle.
            controller.Init(m_Battle);
            AddController(controller);
            return controller;
        }

        protected void AddController<T>(T controller) where T : BattleMapController
        {
            // Keyed by the generic type, so adding a second controller of the same type throws.
            m_ControllerDict.Add(typeof(T), controller);
        }

        public T GetController<T>() where T : BattleMapController
        {
            // Matches T exactly, so asking for a base type does not find a derived controller. A
            // missing type throws KeyNotFoundException.
            return m_ControllerDict[typeof(T)] as T;
        }

        public async UniTask Init(BattleBase battle)
        {
            m_Battle = battle;


            OnInit();
        }

        protected abstract void OnInit();

        public void OnUpdate()
        {
        }

        public void OnLateUpdate()
        {
        }

        public MapCamera GetMapCamera()
        {
            return MapCamera;
        }
    }
}
