/*
 * Holds one IBattleData object per generic type argument, on top of the event behaviour inherited
 * from BattleEventSystem.
 */
using System;
using System.Collections.Generic;

namespace BrickGame.Battle
{
    public abstract class BattleDataSystemAbstract : BattleEventSystem, IBattleDataSystem
    {
        protected readonly Dictionary<Type, IBattleData> m_DataDict = new Dictionary<Type, IBattleData>();
        public void AddData<T>(T data) where T : class, IBattleData
        {
            // Dictionary.Add throws ArgumentException if data for T is already stored, so call
            // RemoveData first to replace it.
            m_DataDict.Add(typeof(T),data);
        }

        public T GetData<T>() where T : class, IBattleData
        {
            return m_DataDict[typeof(T)] as T;
        }

        public void RemoveData<T>() where T : class, IBattleData
        {
            m_DataDict.Remove(typeof(T));
        }
    }
}
