/*
 * Keeps one configuration object per type for a battle. Init stores the battle before calling the
 * subclass's OnInit, so m_Battle is already set inside OnInit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    public abstract class BattleConfigSystemAbstract : IBattleConfigSystem
    {
        /// <summary>
        /// Keyed by the generic argument T, not the object's runtime type, so
        /// AddConfig&lt;Base&gt;(derived) can only be read back with GetConfig&lt;Base&gt;().
        /// </summary>
        protected readonly Dictionary<Type, object> m_ConfigDict = new Dictionary<Type, object>();
        protected BattleBase m_Battle;
        protected abstract void OnInit();
        public abstract void Dispose();

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
            OnInit();
        }

        public void AddConfig<T>(T config)
        {
            // Adding a second config for the same T logs a warning and overwrites the stored
            // object instead of throwing.
            if (m_ConfigDict.ContainsKey(typeof(T)))
            {
                Debug.LogWarning("You Replace Config With Type: T");
                m_ConfigDict[typeof(T)] = config;
                return;
            }

            m_ConfigDict.Add(typeof(T), config);
        }

        public T GetConfig<T>() where T : class
        {
            // The Dictionary indexer throws KeyNotFoundException when no config was added for T.
            return m_ConfigDict[typeof(T)] as T;
        }

        public void RemoveConfig<T>()
        {
            m_ConfigDict.Remove(typeof(T));
        }
    }
}
