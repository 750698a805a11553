/*
 * Gives each distinct effect path a fixed sorting offset: the first path gets 0, each new path
 * gets the next slot 11 further on, and a repeated path gets its stored value.
 */
using System.Collections.Generic;

namespace BrickGame.Battle
{
    public class MapAnimEffectSortingCtrl : BattleMapController
    {
        private readonly Dictionary<string, int>            m_EffectSortingDict = new Dictionary<string, int>(50);
        private int                                         m_EffectSortingMax;
        private const  int                                  kMapAnimEffectEachSortingIndex = 10;
        /// <summary>
        /// Static, so the step is whatever the most recent OnInit set.
        /// </summary>
        private static int                                  m_EffectEachEachSortingIndex;
        
        protected override void OnInit()
        {
            m_EffectEachEachSortingIndex = kMapAnimEffectEachSortingIndex;
        }
        
        public int GetEffectSortingIndex(string effectPath)
        {
            if (m_EffectSortingDict.TryAdd(effectPath, m_EffectSortingMax))
            {
                m_EffectSortingMax += m_EffectEachEachSortingIndex + 1;
            }
            return m_EffectSortingDict[effectPath];
        }
    }
}
