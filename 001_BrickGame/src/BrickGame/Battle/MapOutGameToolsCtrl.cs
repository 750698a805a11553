/*
 * Plays out-of-game item effects on the battle map. RunEffectCombine stores the effect id and
 * finish callback, then either sends an anim start event or goes straight to
 * RunEffectCombineOnAnimFinish. Coroutines add delays before an effect or a callback, and
 * OnDestroy stops the timer coroutine if one was started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniFramework;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BrickGame.Battle
{
    public class MapOutGameToolsCtrl : BattleMapController
    {
        private Coroutine m_TimerCoroutine;
        private Action m_RunEffectCombineFinishCall;
        private int m_RunEffectCombineId;
        private int m_Index;
        private Action m_RunOneItemFinish;

        protected override void OnInit()
        {
        }

        public void RunContinuousWinBuff(Action onFinishCall)
        {
        }

        public void RunOutGameItems(Action onFinishCall)
        {
        }

        public void CalItemUse()
        {
        }

        private List<int> m_PendingEffects = new List<int>(); // 存储待释放的特效ID

        #region 长能力表现

        private IEnumerator RunEffectWithDelay(int effectId, int animId, float delay, Action callback)
        {
            // WaitForSeconds uses scaled time, so a paused time scale delays the effect too.
            yield return new WaitForSeconds(delay);
            RunEffectCombine(effectId, animId, callback);
        }

        private void RunEffectCombine(int effectCombineId, int extendAnim, Action onFinishCall)
        {
            m_RunEffectCombineId = effectCombineId;
            // Storing the callback replaces any earlier one, so only the latest effect's callback
            // is kept.
            m_RunEffectCombineFinishCall = onFinishCall;
            // An anim id of 0 or less means no anim, so the finish step runs at once.
            if (extendAnim > 0)
            {
                GameEvent.Send(NoticeConst.MAP_PLAY_OUTGAME_ANIM_START, extendAnim);
            }
            else
            {
                RunEffectCombineOnAnimFinish();
            }
        }

        private void RunEffectCombineOnAnimFinish()
        {
        }

        #endregion

        #region 长公共工具方法

        private IEnumerator DelayedCallback(float delay, Action callback)
        {
            yield return new WaitForSeconds(delay);
            // A null callback is skipped after the wait.
            callback?.Invoke();
        }

        #endregion

        #region 长MonoBehaviour方法

        private void OnDestroy()
        {
            if (m_TimerCoroutine != null)
            {
                StopCoroutine(m_TimerCoroutine);
            }
        }

        #endregion
    }
}
