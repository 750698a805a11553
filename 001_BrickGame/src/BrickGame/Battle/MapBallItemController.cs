/*
 * Creates, pools and recycles the battle balls and tracks the end of each shot. RefreshBallPool
 * tops the pool up to the current ball count and resets every ball to a physics-off state, with
 * only the first one active. During a shot, OnBallOut counts balls leaving the field. The first
 * known ball out fixes the return position and is swapped to index 0, and the last one sets
 * ShotFinish and raises the finish event. RecycleAll tweens moving balls back to that position,
 * and Clear resets the shot counters for the next shot.
 */
using System.Collections.Generic;
using DG.Tweening;
using UniFramework;
using UniFramework.Event;
using UniFramework.Utils;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Serialization;
using Obfuz;

namespace BrickGame.Battle
{
    [ObfuzIgnore(ObfuzScope.TypeName | ObfuzScope.Field | ObfuzScope.Method | ObfuzScope.Property | ObfuzScope.EventName)]
    public class MapBallItemController : BattleMapController
    {
        /// <summary>
        /// Holds the same entities as BallDict, in pool order; index 0 is the ball left visible
        /// after recycling.
        /// </summary>
        public readonly List<MapBallEntity> BallList = new List<MapBallEntity>();
        public readonly Dictionary<string, MapBallEntity> BallDict = new Dictionary<string, MapBallEntity>();
        public GameObject BallPool;
        private GameObject m_BallPrefab;
        private BattleMapStateData MapStateData => m_Battle.DataSystem.GetData<BattleMapStateData>();
        private MapConstDTO MapConstDTO => m_Battle.DataSystem.GetData<MapConstDTO>();
        private Vector3 m_BallPos = Vector3.zero;
        public float BallRadius { get; private set; }
        public float BallSize { get; private set; }
        [SerializeField] List<Vector2> m_BallPosList = new List<Vector2>();
        public List<Vector2> BallPosList { get => m_BallPosList; private set => m_BallPosList = value; }
        public float BallPosX { get; private set; }
        /// <summary>
        /// Set once as many balls as CurrBallNum have gone out; later OnBallOut calls are ignored
        /// until Clear.
        /// </summary>
        public bool ShotFinish { get; private set; }
        
        private BattleMapStateData m_MapStateData;
        private float m_MoveTime;
        /// <summary>
        /// Balls counted out during the current shot; zero means the next known ball out is the
        /// first.
        /// </summary>
        private int m_FinishBallCount;

        protected override void OnInit()
        {
            BallPool = new GameObject("BallPool");

            BallSize = DefaultConfigHelper.GetBallSize();
            InitBallInfo();
            ShotFinish = false;
            m_MapStateData = m_Battle.DataSystem.GetData<BattleMapStateData>();
            m_MoveTime = DefaultConfigHelper.GetBallBackTime();
        }

        private void InitBallInfo()
        {
            int ballResId = m_Battle.GetCurrentMapConfig().ball_ResID;
            m_BallPrefab = m_Battle.m_ResSystem.GetBallPrefab(ballResId);
            var innerCircleCollider = m_BallPrefab.GetComponent<CircleCollider2D>();
            // Radius in world units after scaling; for example, a collider radius of 0.5 with a
            // ball size of 0.4 gives 0.2. It is used as the y of the return position.
            BallRadius = innerCircleCollider.radius * BallSize;
        }

        /// <summary>
        /// 初始化球池
        /// </summary>
        public void RefreshBallPool()
        {
            // The pool only grows and surplus balls are kept. With 3 balls and CurrBallNum 5, two
            // are created, named with suffixes 4 and 5 and sorted by their list index.
            if (BallList.Count < MapStateData.CurrBallNum)
            {
                int max = MapStateData.CurrBallNum - BallList.Count;
                for (var i = 0; i < max; i++)
                {
                    GameObject ball = Object.Instantiate(m_BallPrefab, BallPool.transform);
                    ball.name += (BallList.Count + 1).ToString();
                    ball.transform.SetAllLayer(LayerMask.NameToLayer("Ball"));
                    ball.SetRendererSort("Battle", BallList.Count);
                    var collider = ball.AddComponent<MapBallCollider>();
                    collider.Init();
                    var rb = ball.GetComponent<Rigidbody2D>();
                    rb.sharedMaterial = MapConst.MapPhysicsMaterial2D;
                    // Physics stays off until the ball is shot; gravity is zero, and continuous
                    // detection keeps fast balls from passing through colliders.
                    rb.simulated = false;
                    rb.angularDamping = 0;
                    rb.gravityScale = 0;
                    rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
                    var entity = new MapBallEntity
                    {
                        RB = rb,
                        BallCollider = collider,
                        gameObject = ball
                    };
                    BallList.Add(entity);
                    // Dictionary.Add throws if two colliders report the same BallId.
                    BallDict.Add(collider.BallId, entity);
                }
            }

            var ballMoveTime = DefaultConfigHelper.GetBallBackTime();
            MapBottomWallCollider.Init(BallRadius, ballMoveTime);
            for (int i = 0; i < BallList.Count; i++)
            {
                // Stop any running return tween before resetting the position, so the tween cannot
                // move the ball afterwards.
                BallList[i].gameObject.transform.DOKill();
                BallList[i].gameObject.SetActive(i == 0);
                BallList[i].gameObject.transform.localScale = new Vector3(BallSize, BallSize, BallSize);
                BallList[i].gameObject.transform.localPosition = Vector3.zero;
            }

            BallPool.SetActive(false);
        }

        public void SetBallPosX(float ballPosX)
        {
            BallPosX = ballPosX;
        }

        public void OnBallOut(string ballId)
        {
            if (ShotFinish)
                return;
            
            // Only the first known ball out sets the return position from the bottom wall and
            // moves to index 0, which keeps it visible in RecycleAll. Unknown ids are still
            // counted below.
            if (m_FinishBallCount <= 0 && BallDict.TryGetValue(ballId, out var ball))
            {
                SetBallPosX(MapBottomWallCollider.BallPosX);
                m_BallPos = new Vector3(BallPosX, BallRadius, 0);
                GameEvent.Send(BattleEventMapScene.MAP_BALL_OUT, m_BallPos);
                var list = BallList;
                var index = list.IndexOf(ball);
                (list[0], list[index]) = (list[index], list[0]);
            }

            m_FinishBallCount++;
            // For example, with CurrBallNum 5 the fifth call sets ShotFinish and sends the finish
            // event once.
            if (m_FinishBallCount >= m_MapStateData.CurrBallNum)
            {
                ShotFinish = true;
                GameEvent.Send(BattleEventMapScene.MAP_BALL_OUT_FINISH);
            }
        }

        /// <summary>
        /// 所有球回球池 最终回到正圆中心
        /// </summary>
        public void RecycleAll(bool immediately = false)
        {
            m_BallPos = new Vector3(BallPosX, BallRadius, 0);
            BallPosList.Clear();

            // Passing true makes the return tweens zero length.
            var time = immediately ? 0:m_MoveTime;
            for (int i = 0; i < BallList.Count; i++)
            {
                var ball = BallList[i];
                // Only balls still in play are stopped and sent back; the others keep their state.
                if (ball.RB.simulated)
                {
                    ball.RB.linearVelocity = Vector2.zero;
                    ball.RB.simulated = false;
                    //球回球池
                    ball.gameObject.transform.DOMove(m_BallPos, time).OnComplete(() =>
                    {
                        // This compares against BallList[0] when the tween ends, so the ball at
                        // index 0 at that moment stays visible and the rest are hidden.
                        if (ball == BallList[0])
                        {
                            return;
                        }
                        ball.gameObject.SetActive(false);
                    });
                }
            }
        }

        /// <summary>
        /// 清理帧记录
        /// </summary>
        public void ClearFrame()
        {
            for (int i = 0; i < BallList.Count; i++)
            {
                BallList[i].BallCollider.ClearFrame();
            }
        }

        public void Clear()
        {
            // Resets per-shot state so the next OnBallOut is treated as the first; the balls
            // themselves are reset by RefreshBallPool.
            MapBottomWallCollider.ClearPosX();
            ShotFinish = false;
            m_FinishBallCount = 0;
            BallPosList.Clear();
        }

        protected override void OnDispose()
        {
            Clear();
        }
    }
}
