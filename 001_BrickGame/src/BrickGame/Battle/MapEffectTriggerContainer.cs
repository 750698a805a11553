/*
 * Reacts to block hurt and death events in battle. Init registers three GameEvent listeners
 * directly, and Dispose removes them. The entity data is fetched after the battle reports a
 * successful init. Each entity change with a false state turns the frame's dead entities into ids
 * and sends the target-destroyed event.
 */
using System;
using System.Collections.Generic;
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapEffectTriggerContainer : IBattleSystem, IDisposable
    {
        private BattleBase m_Battle;
        /// <summary>
        /// Stays null until ON_BATTLE_INIT_SUCCESS arrives, so OnEntityChange relies on that event
        /// having come first.
        /// </summary>
        private BattleMapEntityData m_EntityData;


        #region System

        public void Init(BattleBase battle)
        {
            this.m_Battle = battle;
            AddEvent();
        }

        private void OnBattleInitSuccess()
        {
            this.m_EntityData = m_Battle.DataSystem.GetData<BattleMapEntityData>();
        }

        #endregion

        #region Triggers

        /// <summary>
        /// 砖块受伤反应事件触发
        /// </summary>
        private void OnFrameEntityHurt(List<string> entityIdList)
        {
            BlockSelfHurt(entityIdList);
        }

        /// <summary>
        /// 地块，砖块消失，死亡效果触发
        /// </summary>
        private void OnEntityChange(bool state)
        {
            // Only a false state triggers death handling; true is ignored.
            if (!state)
            {
                var entityList = m_EntityData.FrameDieItemList;
                BlockSelfDeath(entityList);
            }
        }

        #endregion

        #region Conditional Triggers

        /// <summary>
        /// 砖块受伤帧末
        /// </summary>
        private void BlockSelfHurt(List<string> entityIdList)
        {
        }

        /// <summary>
        /// 砖块死亡最后阶段，还未移除镜像与节点信息
        /// </summary>
        private void BlockSelfDeath(List<MapEntity> entityList)
        {
            // Ids are gathered in list order, and the string overload runs next.
            var idList = new List<string>();
            foreach (var item in entityList)
            {
                idList.Add(item.Id);
            }

            // The event is sent once per call whatever the list holds, an empty list included.
            BlockSelfDeath(idList);
        }

        /// <summary>
        /// 砖块死亡，砖块死亡逻辑模块处理完成后，进入这个阶段,还未移除镜像与节点信息，可以继续操作其数据
        /// </summary>
        private void BlockSelfDeath(List<string> entityIdList)
        {
            //目标物块销毁
            GameEvent.Send(BattleEventEntity.s_TargetItemDestroy);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// These are registered straight with GameEvent rather than through BattleEventSystem, so
        /// RemoveEvent must list the same three handlers to undo them.
        /// </summary>
        private void AddEvent()
        {
            GameEvent.AddEventListener(BattleEvent.ON_BATTLE_INIT_SUCCESS, OnBattleInitSuccess);
            GameEvent.AddEventListener<List<string>>(BattleEventEntity.MAP_FRAME_ENTITY_HURT, OnFrameEntityHurt);
            GameEvent.AddEventListener<bool>(BattleEventEntity.MAP_ENTITY_CHANGE, OnEntityChange);
        }

        private void RemoveEvent()
        {
            GameEvent.RemoveEventListener(BattleEvent.ON_BATTLE_INIT_SUCCESS, OnBattleInitSuccess);
            GameEvent.RemoveEventListener<List<string>>(BattleEventEntity.MAP_FRAME_ENTITY_HURT, OnFrameEntityHurt);
            GameEvent.RemoveEventListener<bool>(BattleEventEntity.MAP_ENTITY_CHANGE, OnEntityChange);
        }

        public void Dispose()
        {
            RemoveEvent();
        }

        #endregion
    }
}
