/*
 * Base for the map state-machine statuses. Init must be called before Battle is read, because
 * Battle goes through m_StatusSystem.
 */
using DG.Tweening;
using UnityEngine;

namespace BrickGame.Battle
{
    public abstract class MapBaseStatus : IMapStatusController
    {
        protected BattleStatusSystem m_StatusSystem;

        public abstract void OnEnter();
        public abstract void OnUpdate();
        public abstract void OnExit();
        public abstract MapConst.MapStatus Status { get; }

        protected BattleBase Battle => m_StatusSystem.Battle;
        public void Init(BattleStatusSystem statusSystem)
        {
            m_StatusSystem = statusSystem;
        }

        /// <summary>
        /// Statuses that do not override this go to Prepare next.
        /// </summary>
        public virtual MapConst.MapStatus GetNextStatus()
        {
            return MapConst.MapStatus.Prepare;
        }

        public virtual void Clear()
        {
        }
    }
}
