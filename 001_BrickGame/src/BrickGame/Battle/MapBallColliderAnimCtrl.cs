/*
 * Throttles hit feedback for ball collisions: RunMapBallHit sends a sound request and plays a hit
 * effect, each gated by the last time it fired. Sounds keep two timers, one for walls and one for
 * everything else. Effects keep one timer per grid cell the size of the effect radius. Init must
 * run after OnInit, since it reads the scene's sorting controller, and before any hit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapBallColliderAnimCtrl : BattleMapController
    {
        private const string kWallHitID = "Wall";
        
        private const string kHitEffectSortGroupName = "Effect";
        public const float kHitSoundMinWaitTime = 0.1f;
        
        // Cache 常用参数
        private float m_HitEffectLerpTime;
        private string m_HitEffectName;
        private int m_WallHitSoundId;
        private int m_HitEffectSortingIndex;
        private float m_HitEffectRadiusTimes;
        private Dictionary<int, float> m_HitSoundDict;
        private Dictionary<Vector2Int, float> m_HitEffectDict;
        
        private float m_PlaySpeed = 1;
        private readonly Dictionary<string, float> m_CacheSoundTable = new Dictionary<string, float>();
        private MapSceneBase m_Scene;

        protected override void OnInit()
        {
            m_Scene = m_Battle.BattleScene;
        }

        public void Init(float hitEffectRadius, float hitEffectLerpTime, string hitEffectName, int wallHitSoundId, float mapWidth, float mapHeight)
        {
            m_HitEffectLerpTime = hitEffectLerpTime;
            m_HitEffectName = hitEffectName;
            m_WallHitSoundId = wallHitSoundId;
            // Stored as the reciprocal so positions are bucketed by multiplying, e.g. radius 0.5
            // gives 2.
            m_HitEffectRadiusTimes = 1 / hitEffectRadius;
            
            
            m_HitSoundDict = new Dictionary<int, float>(50);
            
            // Capacity is sized for every cell, e.g. width 9 at 2 cells per unit gives 19 columns.
            int width = Mathf.CeilToInt(mapWidth * m_HitEffectRadiusTimes) + 1;
            int height = Mathf.CeilToInt(mapHeight * m_HitEffectRadiusTimes) + 1;
            m_HitEffectDict = new Dictionary<Vector2Int, float>(width * height);
            // Registering the name gives this effect a stable sorting slot alongside other
            // effects.
            m_HitEffectSortingIndex = m_Scene.GetController<MapAnimEffectSortingCtrl>().GetEffectSortingIndex(m_HitEffectName);
            
            // Preload Effects
            BattleEffectSystem.PreLoadEffectByName(hitEffectName, Mathf.CeilToInt(mapWidth * mapHeight * 1.9f));
        }

        public void SetSpeed(float speed)
        {
            m_PlaySpeed = speed;
        }

        // 播放碰撞动画
        public void RunMapBallHit(Vector2 pos, string firstHitId, int hitAudioId = 0)
        {
            //击中效果处理
            PlayHitSound(firstHitId, hitAudioId);
            PlayHitEffect(pos, firstHitId);
        }

        private void PlayHitSound(string firstHitId, int hitAudioId)
        {
            // A hitAudioId of 0 skips sound even for wall hits, where the wall sound id would
            // otherwise be used.
            if (string.IsNullOrEmpty(firstHitId) || hitAudioId == 0)
            {
                return;
            }

            int index = firstHitId == kWallHitID ? 0 : 1;
            int playAudioId = firstHitId == kWallHitID ? m_WallHitSoundId : hitAudioId;
            if (playAudioId <= 0)
            {
                return;
            }
            
            // The -1 start lets the first sound on each channel play at once.
            m_HitSoundDict.TryAdd(index, -1);
            if (m_HitSoundDict[index] + kHitSoundMinWaitTime <= Time.time)
            {
                m_HitSoundDict[index] = Time.time;
                // 音效 改为通过Lua 播放
                m_CacheSoundTable["Id"] = (float)playAudioId;
                m_CacheSoundTable["Speed"] = m_PlaySpeed;
                UniFramework.GameEvent.Send(BattleEvent.LUA_SOUND_EFFECT_PLAY, m_CacheSoundTable);
            }
        }

        private void PlayHitEffect(Vector2 pos, string firstHitId)
        {
            // Wall hits play sound only, never an effect.
            if (string.IsNullOrEmpty(firstHitId) || firstHitId == kWallHitID)
            {
                return;
            }
            
            // 对应实体播放特效
            Vector2Int effectIndex = new Vector2Int(Mathf.CeilToInt(pos.x * m_HitEffectRadiusTimes), Mathf.CeilToInt(pos.y * m_HitEffectRadiusTimes));
            m_HitEffectDict.TryAdd(effectIndex, -1);
            if (m_HitEffectDict[effectIndex] + m_HitEffectLerpTime <= Time.time)
            {
                m_HitEffectDict[effectIndex] = Time.time;
                BattleEffectSystem.PlayHitEffect(m_HitEffectName, pos, m_HitEffectSortingIndex, m_PlaySpeed);
            }
        }
    }
}
