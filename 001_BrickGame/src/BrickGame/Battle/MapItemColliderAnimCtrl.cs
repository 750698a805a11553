/*
 * Plays the feedback for blocks being hit or destroyed. Hit and destroy calls restart the block
 * animation and request sounds, with each kind limited to one every 0.1 seconds. Destroys also
 * spawn tiled effects, send a camera shake through the map vibrate event and queue a phone
 * vibration. Phone vibrations are collected per frame, and only the highest type is sent in
 * Update. SetSpeed scales sound and effect playback.
 */
using System;
using DG.Tweening;
using UniFramework;
using UniFramework.Utils;
using UnityEngine;


namespace BrickGame.Battle
{
    public class MapItemColliderAnimCtrl : BattleMapController
    {
        /// <summary>
        /// -1 means nothing is queued; the highest positive type of the frame wins.
        /// </summary>
        private int m_NextPhoneVibrateType = -1;
        private float m_PlaySpeed = 1f;
        private float m_DestroySoundLastTime = -1;
        private float m_HitSoundLastTime = -1;
        private const float kDestroySoundMinWaitTime = 0.1f;
        private const float kHitSoundMinWaitTime = 0.1f;

        /// <summary>
        /// A single sound request object, reused for every hit and destroy sound sent.
        /// </summary>
        private BattleAudioData m_CacheSoundTable;
        /// <summary>
        /// Scratch grid marking cells already covered by an effect; it is cleared after each use.
        /// </summary>
        private bool[,] m_CacheEffectCheckMap = new bool[10, 10];
        private const string kDestroyEffectSortGroupName = "Effect";

        protected override void OnInit()
        {
        }

        private void Update()
        {
            if (m_NextPhoneVibrateType > 0)
            {
                GameEvent.Send(BattleEvent.LUA_PHONE_VIBRATE_PLAY, m_NextPhoneVibrateType);
                m_NextPhoneVibrateType = -1;
            }
        }

        private void PlayPhoneVibrate(int vibrateType)
        {
            if (vibrateType > 0 && vibrateType > m_NextPhoneVibrateType)
                m_NextPhoneVibrateType = vibrateType;
        }

        private void PlayCamVibrate(string destroyVibrateName)
        {
            // MapCamVibrateController listens for the string form of this event and plays it
            // straight away.
            GameEvent.Send(NoticeConst.MAP_CAM_VIBRATE, destroyVibrateName);
        }

        public void SetSpeed(float speed)
        {
            m_PlaySpeed = speed;
        }

        public void RunHurtAnim(MapItem item)
        {
            item.AnimPlayer.Play("block_behit", 0, 0);
            PlayHitSound(item.HitSoundId);
        }

        public void RunNotDestroyHitAnim(MapItem item)
        {
            item.AnimPlayer.Play("block_guard_behit", 0, 0);
            PlayHitSound(item.HitSoundId);
        }

        public void RunDestroyAnim(MapItem item)
        {
            PlayDestroySound(item.DestroySoundId);
            PlayDestroyEffect(item.transform.position, item.ItemSizeX, item.ItemSizeY, item.DestroyEffectUrl, item.ItemColor);
            PlayCamVibrate(item.DestroyVibrateScreenName);
            // Blocks killed by an effect skip the phone vibration.
            if (!item.IsKillByEffect)
            {
                PlayPhoneVibrate(item.DestroyVibratePhoneType);
            }
        }

        private void PlayHitSound(int hitAudioId)
        {
            if (hitAudioId <= 0)
                return;
            // Starting at -1 lets the first sound play. After a hit at 1.0 seconds, one at 1.05 is
            // dropped and one at 1.2 plays.
            if (m_HitSoundLastTime + kHitSoundMinWaitTime <= Time.time)
            {
                m_HitSoundLastTime = Time.time;
                if (m_CacheSoundTable == null)
                    m_CacheSoundTable = new BattleAudioData();

                m_CacheSoundTable.Id = hitAudioId;
                m_CacheSoundTable.Speed = m_PlaySpeed;
                GameEvent.Send(BattleEvent.LUA_SOUND_EFFECT_PLAY, m_CacheSoundTable);
            }
        }

        private void PlayDestroySound(int destroyAudioId)
        {
            if (destroyAudioId <= 0)
                return;
            // Same 0.1 second limit, tracked apart from hit sounds so one kind never blocks the
            // other.
            if (m_DestroySoundLastTime + kDestroySoundMinWaitTime <= Time.time)
            {
                m_DestroySoundLastTime = Time.time;
                if (m_CacheSoundTable == null)
                    m_CacheSoundTable = new BattleAudioData();

                m_CacheSoundTable.Id = destroyAudioId;
                m_CacheSoundTable.Speed = m_PlaySpeed;
                GameEvent.Send(BattleEvent.LUA_SOUND_EFFECT_PLAY, m_CacheSoundTable);
            }
        }

        private void PlayDestroyEffect(Vector2 pos, int sizeX, int sizeY, string effectUrl, Color itemColor)
        {
            if (string.IsNullOrEmpty(effectUrl))
                return;

            // Bottom-left corner of the block, taking one world unit per cell.
            var startPos = new Vector2(pos.x - sizeX * 0.5f, pos.y - sizeY * 0.5f);
            var cell = Mathf.Min(sizeX, sizeY);
            int x = 0;
            int y = 0;

            // Doubles both dimensions when the block is larger than the grid.
            if (m_CacheEffectCheckMap.GetLength(0) < sizeX || m_CacheEffectCheckMap.GetLength(1) < sizeY)
            {
                m_CacheEffectCheckMap = new bool[m_CacheEffectCheckMap.GetLength(0) * 2, m_CacheEffectCheckMap.GetLength(1) * 2];
            }

            // Covers the block with squares of side min(sizeX, sizeY) where one fits, and with
            // single cells elsewhere, scanning along x and then moving up a row. For a 3 by 2
            // block, cell (0,0) gets a 2 by 2 square centred at (1,1) and cell (1,0) is already
            // marked. Cells (2,0) and (2,1) each get a single effect, for three effects in all.
            while (x < sizeX && y < sizeY)
            {
                if (m_CacheEffectCheckMap[x, y] == false)
                {
                    // 查找最大边长是cell的正方形区域
                    var targetCell = 1;
                    if ((sizeY - y >= cell) && (sizeX - x >= cell))
                    {
                        targetCell = cell;
                    }

                    // 给该正方形区域加上标记
                    for (var tempX = 0; tempX < targetCell; tempX++)
                    {
                        for (var tempY = 0; tempY < targetCell; tempY++)
                        {
                            m_CacheEffectCheckMap[x + tempX, y + tempY] = true;
                        }
                    }

                    // 生成特效
                    var effectPos = new Vector2(x + targetCell * 0.5f, y + targetCell * 0.5f) + startPos;
                    BattleEffectSystem.PlayEffect(effectUrl, effectPos, itemColor, targetCell, m_PlaySpeed);
                }

                x++;
                if (x >= sizeX)
                {
                    x = 0;
                    y++;
                }
            }

            // Reset so the next destroy starts from an empty grid.
            Array.Clear(m_CacheEffectCheckMap, 0, m_CacheEffectCheckMap.Length);
        }
    }
}
