/*
 * Scans the map entities each battle frame and turns their collider state into death, hurt and
 * trigger batches, which it records in the shared entity data and broadcasts as events. It also
 * offers async helpers that wait for block movement animations to end before running a speed-up
 * move-down. Init stores the battle. OnBattleInitFinished must run before the other methods, since
 * it resolves the entity controller, the entity and state data, and the speed-up line count they
 * read.
 */
using Cysharp.Threading.Tasks;
using UniFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleRefreshLogic : IBattleLogic, IUpdateLogic
    {
        private BattleBase m_Battle;
        private MapEntityCtrl m_MapEntityCtrl;
        private BattleMapEntityData m_MapEntityData;
        private BattleMapStateData m_MapStateData;

        /// <summary>
        /// Number of lines to move down on a speed-up; it is 1 until OnBattleInitFinished replaces
        /// it with the configured value.
        /// </summary>
        private int m_SpeedMoveDownCount = 1;
        
        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleInitFinished()
        {
            m_MapEntityCtrl = m_Battle.BattleScene.GetController<MapEntityCtrl>();
            m_MapEntityData = m_Battle.DataSystem.GetData<BattleMapEntityData>();
            m_MapStateData = m_Battle.DataSystem.GetData<BattleMapStateData>();

            m_SpeedMoveDownCount = DefaultConfigHelper.GetMapEntitySpeedUpMoveDownCount();
        }

        public void OnUpdate()
        {
        }

        public void OnLateUpdate()
        {
        }

        public void UpdateInBattle()
        {
            CalFrameData();
        }

        public async UniTask RunOnWaitAnimFinished(Action callback, float offsetTime = 0f)
        {
            // Loops instead of waiting once because the end time in the state data can be pushed
            // later during the wait. Each pass waits until the current end time, then the optional
            // offset, and checks again. If the animation has already ended, the callback runs at
            // once with no offset wait.
            while (Time.time < m_MapStateData.BlockAnimMoveEndTime)
            {
                await UniTask.WaitUntil(() => Time.time >= m_MapStateData.BlockAnimMoveEndTime);
                if (offsetTime > 0)
                {
                    await UniTask.WaitForSeconds(offsetTime);
                }
            }

            callback?.Invoke();
        }

        /// <summary>
        /// 是否可以加速
        /// </summary>
        /// <returns></returns>
        public async UniTask DoCheckSpeedUp(Action<bool> callback = null)
        {
            // Waits out running block animations first, so the result and target checks see
            // settled positions.
            await RunOnWaitAnimFinished(null);

            if (m_MapStateData.battleResult != MapConst.BattleResult.NoFinish)
            {
                callback?.Invoke(false);
                return;
            }

            // Any valid attack target, including ones still being created, rules out a speed-up
            // and the callback gets false.
            if (m_MapEntityCtrl.CheckAttackValidTargetIncludeCreating("ignore_allcleaer"))
            {
                callback?.Invoke(false);
                return;
            }

            m_MapEntityCtrl.CheckBlockClear();
            // The callback reports true only after the controller finishes moving down
            // m_SpeedMoveDownCount lines. The task is started and not awaited, so DoCheckSpeedUp
            // returns before the move ends.
            m_MapEntityCtrl.RunMoveDownSpeedUp(() => { callback?.Invoke(true); }, null, m_SpeedMoveDownCount).Forget();
        }

        /// <summary>
        /// 每帧收集刷新数据
        /// </summary>
        public void CalFrameData()
        {
            List<string> dieKeyList = new();
            List<string> hurtKeyList = new();
            List<string> triggerKeyList = new();
            foreach (var (key, entity) in m_MapEntityCtrl.EntityDict)
            {
                // The checks are independent, so one entity can land in the die list and also in
                // the hurt or trigger list in the same frame.
                if (entity.ItemCollider.HP <= 0 && entity.ItemCollider.CanDestroy)
                {
                    m_MapEntityData.AddDie(entity);
                    dieKeyList.Add(key);
                }

                if (entity.ItemCollider.FrameItemHurtCount > 0)
                {
                    // Hits on pass-by blocks are reported as triggers and are not added to the
                    // hurt data.
                    if (entity.EntityData.DB.block_type == MapConst.BlockType.PassByBlock)
                    {
                        triggerKeyList.Add(key);
                    }
                    else
                    {
                        m_MapEntityData.AddHurt(entity);
                        hurtKeyList.Add(key);
                    }
                }
            }

            // Events are sent only for non-empty lists, so listeners never get an empty batch.
            if (dieKeyList.Count > 0)
            {
                GameEvent.Send(BattleEventEntity.MAP_ENTITY_REMOVE, dieKeyList);
            }

            if (hurtKeyList.Count > 0)
            {
                GameEvent.Send(BattleEventEntity.MAP_FRAME_ENTITY_HURT, hurtKeyList);
            }

            if (triggerKeyList.Count > 0)
            {
                GameEvent.Send(BattleEventEntity.MAP_FRAME_ENTITY_TRIGGER, triggerKeyList);
            }
        }

        public void Dispose()
        {
        }
    }
}
