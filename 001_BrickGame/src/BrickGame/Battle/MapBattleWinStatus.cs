/*
 * Status entered on a won stage. If the level has more stages it moves the level data to the next
 * stage and does nothing else. Otherwise it grants the level's gun part, adds one energy, sends
 * MAP_BATTLE_FINISH and then sends MAP_REFRESH every frame for a computed time. It does not
 * override GetNextStatus, so Prepare is next.
 */
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapBattleWinStatus : MapBaseStatus
    {
        private BattleMapStateData m_MapStateData;
        private BattleLevelData m_LevelData;
        /// <summary>
        /// These three times are read once at construction.
        /// </summary>
        private float moveDownTime = DefaultConfigHelper.GetMapEntityMoveTime();
        private float waitTime = DefaultConfigHelper.GetWinWaitTime();
        private float recycleTime = DefaultConfigHelper.GetBallBackTime();

        /// <summary>
        /// A negative value means no refresh period is running.
        /// </summary>
        private float _finishUpdateTime = -1;

        public override MapConst.MapStatus Status => MapConst.MapStatus.BattleWin;

        public override void OnEnter()
        {
            m_MapStateData = Battle.DataSystem.GetData<BattleMapStateData>();
            m_LevelData = Battle.DataSystem.GetData<BattleLevelData>();
            // A won stage that is not the level's last map goes on to the next map.
            if (!m_LevelData.CheckLevelFinish())
            {
                m_LevelData.EnterNextStage();
                return;
            }
            OnLevelFinished();
            DataManager.ItemDataTable.IncreaseEnergy(1);
            GameEvent.Send(NoticeConst.MAP_BATTLE_FINISH, m_MapStateData.battleResult);
            // Example: entered at 10 s with move 0.5, wait 1 and recycle 0.3, refreshes are sent
            // each frame until 11.8 s.
            _finishUpdateTime = Time.time + moveDownTime + waitTime+recycleTime;
        }

        private void OnLevelFinished()
        {
            //胜利掉落
            BattleFullLevelConfig levelConfig = Battle.Config;
            // The part id comes from the full level config held by the battle.
            GunPartInfo gunPartInfo = new GunPartInfo()
            {
                gunId = 1,
                partId = levelConfig.gun_part_id
            };
            DataManager.GunDataTable.CollectGunPart(gunPartInfo);
        }
        public override void OnUpdate()
        {
            if (_finishUpdateTime < 0) return;
            if (Time.time < _finishUpdateTime)
            {
                GameEvent.Send(BattleEventMapScene.MAP_REFRESH);
            }
            else
                _finishUpdateTime = -1;
        }

        public override void OnExit()
        {
        }
    }
}
