/*
 * Draws the shot guide for the ball launcher. On init it reads the ball map and map state data,
 * creates the shooter from the map config, centres the ball on the map and makes a pool parent for
 * guide pieces. ShowArrow turns the launcher toward the shot and traces the path with repeated
 * circle casts against block and wall layers, reflecting at each hit. It places a pooled line
 * sprite per segment and a marker per bounce, then hides the leftovers. Cancelling or ending a
 * drag hides the pool, and a ball count label is created under the launcher on its first refresh.
 */
using System.Collections.Generic;
using BrickGame.GameConfig;
using DG.Tweening;
using UniFramework.Utils;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapAimLineCtrl : BattleMapController
    {
        private readonly List<SpriteRenderer> m_AimLineList = new List<SpriteRenderer>();
        private readonly List<GameObject> m_AimPointList = new List<GameObject>();
        private BallMapData m_BallMapData;
        private BattleMapStateData m_MapStateData;
        public float ballPosX;
        private float m_BallRadius;

        public MapAimLine AimLine { get; private set; }

        // 射线射击检测Pool
        private GameObject m_AimPoolG;
        
        private MapBallFollowUI m_BallFollowUI;
        private const float kDisOffset = 0.015f;

        protected override void OnInit()
        {
            m_BallMapData = m_Battle.DataSystem.GetData<BallMapData>();
            m_MapStateData = m_Battle.DataSystem.GetData<BattleMapStateData>();
            InitShooter();
            CreateAimPool();
        }

        private void InitShooter()
        {
            AimLine = CreateShooter();
            // The ball starts at the map's horizontal centre, e.g. width 9 gives x 4.5.
            ballPosX = m_BallMapData.MapRectData.width * 0.5f;
            SetBallPosX(ballPosX);
            SetAimDefault();
        }

        private MapAimLine CreateShooter()
        {
            BattleMapConfig mapConfig = m_Battle.GetCurrentMapConfig();
            GameObject shooter = m_Battle.m_ResSystem.CreateShooter(mapConfig.aimline_ResID);
            GameObjectUtil.SetParent(shooter, gameObject);
            // Shooter renderers go on the Ball layer and into the Battle sorting layer at the aim
            // order.
            RendererUtil.SetAllLayer(shooter.transform, LayerMask.NameToLayer("Ball"));
            RendererUtil.SetRendererSort(shooter, "Battle", (int)MapConst.MapBattleSortIndex.Aim, true);
            return shooter.GetComponent<MapAimLine>();
        }

        public void SetBallRadius(float ballRadius)
        {
            m_BallRadius = ballRadius;
        }

        public void SetAimSmoothPos()
        {
            // Only x follows the ball; y and z are fixed at 0, and the time and ease come from the
            // aim line's settings.
            var toPos = new Vector3(ballPosX, 0, 0);
            float t = AimLine.AimStartParaDict.MoveTime;
            Ease ease = AimLine.AimStartParaDict.MoveEase;
            AimLine.AimStart.transform.DOMove(toPos, t).SetEase(ease);
        }

        public void SetBallPosX(float x)
        {
            ballPosX = x;
        }
        
        public void SetAimDefault()
        {
            AimLine.SetAimToDefault(ballPosX);
        }

        public void SetAimCancel()
        {
            SetAimDefault();
            AimPoolG.SetActive(false);
        }

        public void OnDragEnd(UserInputData eventData)
        {
            AimPoolG.SetActive(false);
        }
        
        public void RefreshBallCountUI()
        {
            Vector3 ballNumPos = AimLine.AimStartTB.BallNumPos.transform.position;
            RefreshBallFollowUI(ballNumPos);
        }
        
        private void RefreshBallFollowUI(Vector3 uiPos)
        {
            // Created once and reused; CloseBallFollowUI only hides it.
            if(m_BallFollowUI == null)
            {
                m_BallFollowUI = CreateMapBallFollowUI();
            }

            m_BallFollowUI.gameObject.SetActive(true);
            m_BallFollowUI.Refresh(uiPos, m_MapStateData.BallNum, m_MapStateData.ExtraBallNum);
        }
        
        public void CloseBallFollowUI()
        {
            if (m_BallFollowUI != null)
            {
                m_BallFollowUI.gameObject.SetActive(false);
            }
        }

        private MapBallFollowUI CreateMapBallFollowUI()
        {
            GameObject uiPrefab = m_Battle.m_ResSystem.CreateMapBallFollowUI();
            GameObject uiObj = GameObjectUtil.AddChild(AimLine.AimStart, uiPrefab, true);
            // Scaled to a hundredth under the world-space launcher.
            uiObj.transform.localScale = Vector3.one * 0.01f;
            return uiObj.GetComponent<MapBallFollowUI>();
        }

        #region 创建瞄准对象池
        private GameObject AimPoolG
        {
            get
            {
                // Unity's null check is also true for a destroyed object, so the pool parent is
                // rebuilt on demand.
                if (m_AimPoolG == null)
                {
                    CreateAimPool();
                }
                return m_AimPoolG;
            }
        }

        private void CreateAimPool()
        {
            m_AimPoolG = new GameObject("AimPool");
            m_AimPoolG.transform.SetParent(m_Battle.BattleScene.gameObject.transform);
        }
        #endregion

        public void ShowArrow(Vector2 shotVec, Vector2 lastVec)
        {
            AimPoolG.SetActive(true);
            AimStartTB startTB = AimLine.AimStartTB;
            //让瞄准器的旋转角度 朝向瞄准点的方向
            Transform tf = startTB.AimRo.transform;
            // A point one unit from the rotator along shotVec gives the facing; the traced path
            // itself follows lastVec.
            Vector2 dirPos = tf.position.ToVector2() + shotVec.normalized;
            tf.gameObject.LookAt(dirPos);

            BattleMapConfig mapConfig = m_Battle.GetCurrentMapConfig();
            // Segment budget: e.g. reflect_num 2 and an extend count of 0 give originalLineNum 4
            // and extendLineNum 1, so up to 5 segments; indices below originalLineNum use the
            // normal line and point prefabs, and later ones use the extended prefabs.
            int originalLineNum = mapConfig.reflect_num + 1;
            int extendLineNum = m_Battle.DataSystem.GetData<BattleLevelData>().GetExtendLineNum();
            originalLineNum += 1;
            extendLineNum += 1;
            int lineCount = originalLineNum + extendLineNum;

            int cubeLayer = LayerMask.NameToLayer("CubeCell");
            int wallLayer = LayerMask.NameToLayer("Wall");
            // Bit mask with only the CubeCell and Wall layers set.
            int canReflectObjLayerMask = 1 << cubeLayer | 1 << wallLayer;
            Vector2 ballPoint = startTB.AimRoBallPos.transform.position;
            float reflectMaxLength = mapConfig.reflect_length;
            int aimPointIndex = 0;
            int aimLineIndex = 0;
            bool hasEndReflect = false;

            for (int i = 0; i < lineCount; ++i)
            {
                if(hasEndReflect)
                {
                    break;
                }

                // Only the last allowed segment is limited to reflect_length; earlier casts reach
                // 1000 units.
                float maxDis = i == lineCount - 1 ?  reflectMaxLength : 1000;
                // 只向Layer为cubeCell和wall的物体发射射线检测 ballPoint为发射出去的起点位置，ballRadius为圆形射线的半径，lastVec为射线方向，maxDis为射线的长度
                // 以射线的方式检测发射的球的碰撞体并给出相应的转换提示
                RaycastHit2D hit = Physics2D.CircleCast(ballPoint, m_BallRadius, lastVec, maxDis, canReflectObjLayerMask);
                bool hasObj = hit.collider != null;
                // 击中砖块阻挡，修正直线长度
                if (hasObj)
                {
                    bool isSpecialPoint = CheckSpecialPoint(hit.point);
                    if (isSpecialPoint)
                    {
                        // Near a grid corner the normal is snapped to its larger axis, e.g. (0.8,
                        // 0.6) becomes (1, 0), so the bounce is purely horizontal or vertical.
                        hit.normal = Mathf.Abs(hit.normal.x) >= Mathf.Abs(hit.normal.y) ? new Vector2(hit.normal.x, 0).normalized : new Vector2(0, hit.normal.y).normalized;
                    }

                    // Moves the point off the surface by the radius, to where the ball's centre
                    // sits on contact, and measures the segment length to that point.
                    hit.point += hit.normal * m_BallRadius;
                    hit.distance = Vector2.Distance(hit.point, ballPoint);
                }
                else
                {
                    // On a miss the segment is drawn at reflect_length along the direction,
                    // whatever maxDis was.
                    hit.point = ballPoint + lastVec.normalized.Multiply(reflectMaxLength);
                    hit.distance = reflectMaxLength;
                }

                SpriteRenderer line = GetAimLine(i, originalLineNum);
                line.gameObject.SetActive(true);
                line.transform.position = new Vector3(ballPoint.x, ballPoint.y, 0);
                // The sprite's height becomes the segment length; the sprite sits at the segment
                // start and is turned toward the end point.
                line.size = new Vector2(line.size.x, hit.distance);
                line.gameObject.LookAt(hit.point.ToVector3());

                aimLineIndex++;
                if (hasObj)
                {
                    //环绕结束的小黄点是用来提示你球在哪反弹的
                    GameObject point = GetAimPoint(i, originalLineNum);
                    point.SetActive(true);
                    point.transform.position = new Vector3(hit.point.x, hit.point.y, 0);
                    aimPointIndex++;
                }
                
                if (hasObj)
                {
                    ballPoint = hit.point;
                    // 需要不断判断碰撞 直到 碰撞点为瞄准器或者达到最大长度 (对碰撞对象进行反射)
                    lastVec = Vector2.Reflect(lastVec, hit.normal);
                }
                else
                {
                    // 其余 瞄准线只需要比碰撞长度长即可 关闭后续反射
                    hasEndReflect = true;
                }
            }

            //关闭显示多余的瞄准点和瞄准线
            for (int i = aimLineIndex; i < m_AimLineList.Count; i++)
            {
                m_AimLineList[i].gameObject.SetActive(false);
            }

            for (int i = aimPointIndex; i < m_AimPointList.Count; i++)
            {
                m_AimPointList[i].SetActive(false);
            }
        }
        
        #region 瞄准对象相关

        private SpriteRenderer GetAimLine(int index, int originalLineNum)
        {
            // Indices are requested in order from 0, so a new line is appended exactly at position
            // index.
            SpriteRenderer aimLine = index < m_AimLineList.Count ? m_AimLineList[index] : null;
            if (aimLine == null)
            {
                aimLine = CreateLine(index, originalLineNum);
            }

            return aimLine;
        }

        private GameObject GetAimPoint(int i, int originalLineNum)
        {
            GameObject aimPoint = i < m_AimPointList.Count ? m_AimPointList[i] : null;
            if (aimPoint == null)
            {
                aimPoint = CreateAimPoint(i, originalLineNum);
            }

            return aimPoint;
        }

        private GameObject CreateAimPoint(int i, int originalLineNum)
        {
            GameObject originalPoint =  i < originalLineNum ? AimLine.AimPoint : AimLine.AimPointExtend;
            GameObject point =  GameObjectUtil.AddChild(AimPoolG, originalPoint, true);
            m_AimPointList.Add(point);
            return point;
        }

        private SpriteRenderer CreateLine(int index, int originalLineNum)
        {
            GameObject originalLine = index < originalLineNum ? AimLine.AimLine : AimLine.AimLineExtend;
            SpriteRenderer line = GameObjectUtil.AddChild(AimPoolG, originalLine, true).GetComponent<SpriteRenderer>();
            // Created hidden; ShowArrow activates it when it is used.
            line.gameObject.SetActive(false);
            m_AimLineList.Add(line);
            return line;
        }
        #endregion

        // 检测该位置是否为特殊色块之间的空隙
        private bool CheckSpecialPoint(Vector2 point)
        {
            // True when the point is within kDisOffset of a whole number on both axes: e.g. (3.01,
            // 5.99) is off by 0.01 on each axis and counts as a corner, while (3.5, 5.99) does
            // not.
            float pointLeft = Mathf.Floor(point.x);
            float pointTop = Mathf.Floor(point.y);
            float pointRight = Mathf.Ceil(point.x);
            float pointBottom = Mathf.Ceil(point.y);
            return (point.x - pointLeft <= kDisOffset || pointRight - point.x <= kDisOffset) && (point.y - pointTop <= kDisOffset || pointBottom - point.y <= kDisOffset);
        }

        protected override void OnDispose()
        {
        }
    }
}
