/*
 * Builds the frame around the play area from the map size config. It sizes and centres the
 * bordered sprite, rebuilds four box colliders around the field and replaces a mask sized to the
 * field. It then broadcasts the resulting rectangle as MAP_BG_SIZE_COMPLETE. Init supplies the
 * scene and size first, and each editor size-change event reruns the same sequence. The field
 * spans 0..MapWidth horizontally and 0..BattleHeight vertically in world units, and every wall and
 * the frame are placed around that range.
 */
using System.Collections.Generic;
using BrickGame.Utils;
using UniFramework;
using UniFramework.Utils;
using UnityEngine;

namespace BrickGame.Battle
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class MapBGAroundController : MonoBehaviour
    {
        /// <summary>
        /// Holds every object made by CreateWallCollider, so ClearColliders can destroy the
        /// previous set before a rebuild and in OnDestroy.
        /// </summary>
        private readonly List<GameObject> m_WallColliders = new List<GameObject>();
        private GameObject m_BlockMask;
        private SpriteRenderer m_SpriteRenderer;
        private MapSizeConfig m_SizeData;
        private MapMainScene m_Scene;


        private void Awake()
        {
            m_SpriteRenderer = GetComponent<SpriteRenderer>();
            // The listener is added here and removed in OnDestroy, so it lives exactly as long as
            // the component.
            AddEvent();
        }

        private void Start()
        {
        }

        public void Init(MapMainScene scene, MapSizeConfig sizeData)
        {
            m_Scene = scene;
            m_SizeData = sizeData;
            RendererUtil.SetAllLayer(this.transform, LayerMask.NameToLayer("Wall"));
            RendererUtil.SetRendererSort(this.gameObject, "BG", (int)MapConst.MapBGSortIndex.AroundBG, false);
            RefreshBG();
        }

        // 方块填充背景，基本无要求
        private void RefreshBG()
        {
            // 先初始化围墙
            var contentSize = InitBgAround();
            // 再来初始化碰撞体
            InitWallCollider();
            // Every refresh replaces the BlockMask with one of the new size.
            InitBlockMask();
            // 相关逻辑同步
            OnMapSizeChangeFinished(contentSize.x, contentSize.y);
        }

        private void InitBlockMask()
        {
            // Destroy is deferred to the end of the frame, so the old mask briefly coexists with
            // the new one.
            Destroy(m_BlockMask);
            var _mask = m_BlockMask = new GameObject("BlockMask");
             GameObjectUtil.SetParent(_mask , this.gameObject);
            
            var maskDataInside = _mask.AddComponent<RectTransSpriteMask>();

            var maskRt = _mask.GetComponent<RectTransform>();
            // The mask covers MapWidth by BattleHeight and is centred on this frame's position.
            maskRt.sizeDelta = new Vector2(m_SizeData.MapWidth, m_SizeData.BattleHeight);
            maskRt.transform.position =this. transform.position;
        }
        
 

        /// <summary>
        /// The frame size plus the padding gives the under-background size. Its centre is the field
        /// centre, shifted up by half the top/bottom padding difference; e.g. BattleHeight 20, Top
        /// 4 and Bottom 2 give centerY 10 + 1 = 11.
        /// </summary>
        private void OnMapSizeChangeFinished(float aroundBGWidth, float aroundBGHeight)
        {
            var topAreaHeight = MapConst.MapViewPadding.Top;
            var bottomAreaHeight = MapConst.MapViewPadding.Bottom;
            var UnderBgWidth = aroundBGWidth + MapConst.MapViewPadding.Width;
            var UnderBgHeight = aroundBGHeight + topAreaHeight + bottomAreaHeight;
            var centerY = m_SizeData.BattleHeight * 0.5f + (topAreaHeight - bottomAreaHeight) * 0.5f;
            var rectData = new MapRectData
            {
                width = aroundBGWidth,
                height = aroundBGHeight,
                centerX = m_SizeData.MapWidth * 0.5f,
                centerY = centerY,
                UnderBgWidth = UnderBgWidth,
                UnderBgHeight = UnderBgHeight,
            };
            // MapBallBackBGController listens for this event and resizes and repositions itself
            // from the data.
            GameEvent.Send(NoticeConst.MAP_BG_SIZE_COMPLETE, rectData);
        }

        private void InitWallCollider()
        {
            ClearColliders();
            // 左边墙
            var wallSize = MapConst.WallColliderThickness;
            var mapWidth = m_SizeData.MapWidth;
            var mapHeight = m_SizeData.BattleHeight;
            Vector2 colliderSize = new Vector2(wallSize, mapHeight);
            // The left wall's centre is half a thickness left of x = 0, so its inner face lies
            // exactly on the field edge.
            Vector2 colliderPosition = new Vector2(colliderSize.x * -0.5f, mapHeight * 0.5f);
            CreateWallCollider("Left", colliderSize, colliderPosition, "Wall");
            // 右边墙
             colliderSize = new Vector2(wallSize, mapHeight);
             // Mirrors the left wall: the inner face sits on x = mapWidth.
             colliderPosition = new Vector2(+mapWidth + colliderSize.x * 0.5f, mapHeight * 0.5f);
            CreateWallCollider("Right", colliderSize, colliderPosition, "Wall");

            // 顶部
            colliderSize = new Vector2(+mapWidth + wallSize * 2, wallSize);
            colliderPosition = new Vector2(mapWidth * 0.5f, mapHeight + wallSize * 0.5f);
            CreateWallCollider("Top", colliderSize, colliderPosition, "Wall");

            // 底部 扣球用的挡板
            var ballRadius = m_Scene.GetController<MapBallItemController>().BallRadius +Physics2D.defaultContactOffset;
            colliderSize = new Vector2(+mapWidth + wallSize * 2, wallSize);
            colliderPosition = new Vector2(mapWidth * 0.5f, -wallSize * 0.5f - ballRadius);
            var wallBottomColl = CreateWallCollider("Bottom", colliderSize, colliderPosition, "WallBottom");
            // A trigger rather than a solid wall: balls pass into it and are not bounced, and it
            // gets its own WallBottom layer and a MapBottomWallCollider.
            wallBottomColl.isTrigger = true;
            wallBottomColl.gameObject.AddComponent<MapBottomWallCollider>();
        }

        // 初始化围墙背景
        private Vector2 InitBgAround()
        {
            // Default margins are the sprite's nine-slice border turned from pixels into world
            // units, as x left, y bottom, z right, w top.
            var extras = m_SpriteRenderer.sprite.border / m_SpriteRenderer.sprite.pixelsPerUnit;

            var colliderBorderObj = transform.Find("ColliderBorder");
            if (colliderBorderObj != null)
            {
                var rt = colliderBorderObj.GetComponent<RectTransform>();

                // A child named ColliderBorder overrides the sprite border. offsetMin gives the
                // left and bottom margins and negated offsetMax gives right and top, so an inset
                // child yields positive margins.
                extras = new Vector4(rt.offsetMin.x, rt.offsetMin.y, -rt.offsetMax.x,
                    -rt.offsetMax.y);
            }

            var bgWidth = m_SizeData.MapWidth + extras.x + extras.z;
            var bgHeight = m_SizeData.BattleHeight + extras.y + extras.w;
            var contentSize = new Vector2(bgWidth, bgHeight);
            GetComponent<RectTransform>().sizeDelta = contentSize;
            // Shifts the centre by half the margin asymmetry so the field, not the frame, stays at
            // 0..MapWidth; e.g. MapWidth 10, left 1, right 2 give bgWidth 13 and px 5.5, so the
            // frame spans -1..12.
            var px = m_SizeData.MapWidth * 0.5f + (extras.z - extras.x) * 0.5f;
            var py = m_SizeData.BattleHeight * 0.5f + (extras.w - extras.y) * 0.5f;
            this.transform.position = new Vector3(px,
                py, 0);
            return contentSize;
        }

        private BoxCollider2D CreateWallCollider(string colliderName, Vector2 size, Vector2 position, string layerName)
        {
            // 创建一个空的游戏对象用于设置BoxCollider2D
            GameObject colliderObject = new GameObject("WallCollider" + colliderName);
            // Parented to the frame so the walls are grouped under it; the world position is set
            // afterwards.
            colliderObject.transform.SetParent(transform);
            colliderObject.layer = LayerMask.NameToLayer(layerName);

            // 添加BoxCollider2D组件
            BoxCollider2D boxCollider = colliderObject.AddComponent<BoxCollider2D>();
            boxCollider.sharedMaterial = MapConst.MapPhysicsMaterial2D;

            // 设置BoxCollider2D的大小和位置
            boxCollider.size = size;
            colliderObject.transform.position = position;

            // 将游戏对象添加到列表中
            m_WallColliders.Add(colliderObject);

            return boxCollider;
        }

        // 用于清除碰撞墙（以便重新刷的时候使用）
        private void ClearColliders()
        {
            // Destroy only queues removal, so the list is emptied explicitly to hold just the
            // walls of the next rebuild.
            foreach (var wall in m_WallColliders)
            {
                Destroy(wall);
            }

            m_WallColliders.Clear();
        }

        #region Events

        private void OnMapSizeChange(MapSizeConfig mapSizeData)
        {
            // The new config replaces the old one and the whole RefreshBG sequence reruns.
            m_SizeData = mapSizeData;
            RefreshBG();
        }

        #endregion

        #region AddEvent

        private void AddEvent()
        {
            GameEvent.AddEventListener<MapSizeConfig>(NoticeConst.PCEDITOR_MAP_SIZE_CHANGE, OnMapSizeChange);
        }

        private void RemoveEvent()
        {
            GameEvent.RemoveEventListener<MapSizeConfig>(NoticeConst.PCEDITOR_MAP_SIZE_CHANGE, OnMapSizeChange);
        }

        #endregion

        private void OnDestroy()
        {
            ClearColliders();
            RemoveEvent();
        }
    }
}
