/*
 * Switches the background music when a battle enters its Prepare status. It listens for status
 * changes and sends a play request with a randomly chosen track id.
 */
using UniFramework;
using UnityEngine;


namespace BrickGame.Battle
{
    public class BattleAudioSystem : BattleEventSystem
    {
        protected override void OnInit()
        {
            AddEvent();
        }

        private void OnBattleStatusChange(MapConst.MapStatus status)
        {
            if (status == MapConst.MapStatus.Prepare)
            {
                ChangeBattleBgm();
            }
        }

        public void ChangeBattleBgm()
        {
            var bgmConfig = DefaultConfigHelper.GetBgmConfig();
            // Random.Range with int arguments excludes the upper bound, so with three entries the
            // index is 0, 1 or 2. The list needs at least one entry.
            var bgmIndex = Random.Range(0, bgmConfig.Count);
            var bgm = (int)bgmConfig[bgmIndex];
            GameEvent.Send(NoticeConst.SOUND_SCENE_BGM_PLAY, bgm); //播放战斗背景
        }
        
        #region System

        protected override void OnDispose()
        {
        }

        #endregion

        #region 长事件

        private void AddEvent()
        {
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_CHANGED, OnBattleStatusChange);
        }

        #endregion
    }
}
