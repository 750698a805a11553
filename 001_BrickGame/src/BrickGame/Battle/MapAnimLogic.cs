/*
 * Routes battle animation and hit-text requests to scene controllers. OnBattleInitSuccess must run
 * before any Run or Play call, because it fetches those controllers. It also configures the ball
 * collider animation with the map's hit effect path, wall-hit audio id, map width and height, and
 * the two constants below. The remaining methods pass their arguments straight through, unpacking
 * the info objects into separate values.
 */
namespace BrickGame.Battle
{
    public class MapAnimLogic : IBattleLogic
    {
        private BattleBase m_Battle;
        private MapSceneBase m_Scene;
        private MapBallColliderAnimCtrl m_BallColliderAnimCtrl;
        private MapItemColliderAnimCtrl m_ItemColliderAnimCtrl;
        private MapHpUIHurtShowManager m_HpUIHurtShowManager;
        private MapHpUIHealShowManager m_HpUIHealShowManager;

        /// <summary>
        /// Radius and lerp time used for every ball hit effect. They are passed once into the ball
        /// collider controller's Init.
        /// </summary>
        private const float kHitEffectRadius = 1f;
        private const float kHitEffectLerpTime = 0.5f;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleInitSuccess()
        {
            m_Scene = m_Battle.BattleScene;
            BattleMapConfig mapConfig = m_Battle.GetCurrentMapConfig();
            // The effect name from the map config is converted to a resource path before the
            // controller loads it.
            string effectPath = ArtResourceUtil.GetResourcePath(mapConfig.ball_hit_effect, true);
            int audioId = mapConfig.wall_hit_audio_ID;

            // The map rectangle comes from BallMapData, so that data must be registered in the
            // data system before init succeeds.
            var mapSize = m_Battle.DataSystem.GetData<BallMapData>().MapRectData;

            m_BallColliderAnimCtrl = m_Scene.GetController<MapBallColliderAnimCtrl>();
            m_BallColliderAnimCtrl.Init(kHitEffectRadius, kHitEffectLerpTime, effectPath, audioId, mapSize.width, mapSize.height);

            m_ItemColliderAnimCtrl = m_Scene.GetController<MapItemColliderAnimCtrl>();

            m_HpUIHurtShowManager = m_Scene.GetController<MapHpUIHurtShowManager>();
            m_HpUIHealShowManager = m_Scene.GetController<MapHpUIHealShowManager>();
        }

        public void RunBallHitAnim(BallHitAnimData animData)
        {
            m_BallColliderAnimCtrl.RunMapBallHit(animData.point, animData.firstHitId, animData.hitAudioId);
        }

        public void RunItemHurtAnim(MapItem mapItem)
        {
            m_ItemColliderAnimCtrl.RunHurtAnim(mapItem);
        }

        public void RunNotDestroyHitAnim(MapItem mapItem)
        {
            m_ItemColliderAnimCtrl.RunNotDestroyHitAnim(mapItem);
        }

        public void RunDestroyAnim(MapItem mapItem)
        {
            m_ItemColliderAnimCtrl.RunDestroyAnim(mapItem);
        }

        public void PlayHurtTextAni(BattleHurtInfo info)
        {
            m_HpUIHurtShowManager.PlayHurtText(info.ItemSizeX, info.ItemSizeY, info.Pos, info.Value, info.AniSpeed);
        }
        
        public void PlayHealTextAni(BattleHealInfo info)
        {
            m_HpUIHealShowManager.PlayHealText(info.ItemSizeX, info.ItemSizeY, info.Pos, info.Value, info.AniSpeed);
        }

        /// <summary>
        /// Speed is applied only to the ball and item collider animations. The hurt and heal text
        /// managers keep their own speed, which comes from each info's AniSpeed.
        /// </summary>
        public void SetAnimSpeed(float speed)
        {
            m_BallColliderAnimCtrl.SetSpeed(speed);
            m_ItemColliderAnimCtrl.SetSpeed(speed);
        }

        public void Dispose()
        {
        }
    }
}
