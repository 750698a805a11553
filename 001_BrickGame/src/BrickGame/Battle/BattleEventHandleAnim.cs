/*
 * Routes animation events to MapAnimLogic: ball hits, item hurt, hits that leave an item alive,
 * item destruction, heal and hurt text, and scene speed changes. On init success it also passes
 * the signal on to the animation logic.
 */
using System.Linq.Expressions;
using Cysharp.Threading.Tasks;
using UniFramework;
using cfg;
using cfg.Enums;
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleEventHandleAnim : BattleEventHandle<BattleEventHandleAnim>
    {
        MapAnimLogic m_AnimLogic;
        MapSceneBase m_Scene;

        protected override void OnInit()
        {
            m_AnimLogic = m_Battle.GetLogic<MapAnimLogic>();
        }

        void OnBattleInitSuccess()
        {
            // The scene is read from the battle only when the init-success event arrives, so
            // m_Scene stays null until then.
            m_Scene = m_Battle.BattleScene;
            m_AnimLogic.OnBattleInitSuccess();
        }

        /// <summary>
        /// The float sent with MAP_SCENE_SET_SPEED becomes the animation speed without conversion.
        /// </summary>
        void OnBattleSpeedChange(float speed)
        {
            m_AnimLogic.SetAnimSpeed(speed);
        }

        void RunBallHitAnim(BallHitAnimData animData)
        {
            m_AnimLogic.RunBallHitAnim(animData);
        }

        void RunMapItemHurtAnim(MapItem mapItem)
        {
            m_AnimLogic.RunItemHurtAnim(mapItem);
        }

        void RunMapItemNotDestroyHitAnim(MapItem mapItem)
        {
            m_AnimLogic.RunNotDestroyHitAnim(mapItem);
        }

        /// <summary>
        /// BattleEventHandleEntity also sends RunDestroyAnim, passing a MapItemCollider as the
        /// payload.
        /// </summary>
        void RunMapItemDestroyAnim(MapItem mapItem)
        {
            m_AnimLogic.RunDestroyAnim(mapItem);
        }

        void PlayHurtTextAni(BattleHurtInfo info)
        {
            m_AnimLogic.PlayHurtTextAni(info);
        }

        void PlayHealTextAni(BattleHealInfo info)
        {
            m_AnimLogic.PlayHealTextAni(info);
        }

        protected override void AddEvent()
        {
            AddEventListener(BattleEvent.ON_BATTLE_INIT_SUCCESS, OnBattleInitSuccess);
            AddEventListener<BallHitAnimData>(BattleEventAnim.RunBallHitAnim, RunBallHitAnim);
            AddEventListener<float>(NoticeConst.MAP_SCENE_SET_SPEED, OnBattleSpeedChange);
            AddEventListener<MapItem>(BattleEventAnim.RunHurtAnim, RunMapItemHurtAnim);
            AddEventListener<MapItem>(BattleEventAnim.RunNotDestroyHitAnim, RunMapItemNotDestroyHitAnim);
            AddEventListener<MapItem>(BattleEventAnim.RunDestroyAnim, RunMapItemDestroyAnim);
            AddEventListener<BattleHealInfo>(BattleEventAnim.PlayHealText, PlayHealTextAni);
            AddEventListener<BattleHurtInfo>(BattleEventAnim.PlayHurtText, PlayHurtTextAni);
        }
    }
}
