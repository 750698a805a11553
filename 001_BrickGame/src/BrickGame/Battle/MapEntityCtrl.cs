/*
 * Manages the live brick entities of a battle map. It spawns them from level place data row by
 * row, tracks their grid occupancy in EntityMapDatas, and scrolls the whole field up or down with
 * DOTween moves. Init must run once with the scene to load config and build the composite
 * collider; InitData then resets the controller, loads a level's DTOs and places its starting
 * rows. Moving up parks the entities of rows that leave the field in a recover pool, with their
 * place data in AheadAddMapDto, and later row requests reactivate them instead of creating new
 * objects. m_CurrMapBottomBlankHeight is the shared vertical offset added to grid y to get world
 * y, so every move changes it before entities are tweened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrickGame.Battle.Commands;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using Sirenix.Utilities;
using UnityEngine.Profiling;
using UniFramework.Utils;
using UniFramework;

namespace BrickGame.Battle
{
    public class MapEntityCtrl : BattleMapController
    {
        /// <summary>
        /// Active entities keyed by placement id; entities parked by an up-move are moved out of
        /// here into m_RecoverEntityDict, so lookups here never see them.
        /// </summary>
        public readonly Dictionary<string, MapEntity> EntityDict = new Dictionary<string, MapEntity>();
        private float m_PlayAnimSpeed = 1f;

        //NOTE:不用清空，只会在进关卡时计数一次
        private readonly Dictionary<int, int> m_EntitySortingDict = new Dictionary<int, int>();
        private int m_MapBattleHeight;
        private int m_MapBottomBlankHeight;
        /// <summary>
        /// Offset between grid y and world y. InitData sets it to m_MapBattleHeight - 1, each
        /// up-moved line adds 1 and EntityMoveDown subtracts its move count; with height 12 it
        /// starts at 11, so the spawn limit m_MapBattleHeight - offset starts at 1.
        /// </summary>
        private int m_CurrMapBottomBlankHeight = 0;
        /// <summary>
        /// Latch so MAP_BLOCK_CLEAR is sent once; only CheckBlockClearFlag resets it, when a valid
        /// target shows up again.
        /// </summary>
        private bool m_SendMapBlockClear = false;
        /// <summary>
        /// Next free sorting base handed out by ChangeBlockLayer; it only grows.
        /// </summary>
        private int m_EntitySortingMax = 0;
        MapSceneBase m_Scene;
        /// <summary>
        /// DB ids whose HP GetMaxHp leaves unscaled by the dynamic multiplier.
        /// </summary>
        private readonly HashSet<float> m_NoHpMultiplyEntityIdDict = new();
        public MapConstDTO ConstDto { get; private set; }
        public MapPlaceDTO PlaceDto { get; private set; }
        public MapEntityDTO EntityDto { get; private set; }
        /// <summary>
        /// Place data of parked entities: RemoveBlockList adds to it and AddRecoverEntityOnRows
        /// takes back from it. Moves and spawns treat its cells as occupied, and CheckBlockClear
        /// requires it to be empty.
        /// </summary>
        public MapPlaceDTO AheadAddMapDto { get; private set; }
        /// <summary>
        /// Grid occupancy of active entities; slot checks, cover checks and the clear check all
        /// read it.
        /// </summary>
        public MapPlaceDTO EntityMapDatas { get; private set; }
        /// <summary>
        /// Highest level row requested so far; RunMoveDownOneLine asks for CurrEntityRow + 1 and
        /// each up-moved line lowers it by one.
        /// </summary>
        public int CurrEntityRow = 0;

        /// <summary>
        /// Read at the end of InitData; its width bounds the column scan in GetRemoveBlockIdList.
        /// </summary>
        private MapRectData m_SizeData;
        private float m_MoveTime;
        private float m_MoveUpTime;

        /// <summary>
        /// Rows whose entities were parked by an up-move, stored as row -&gt; same row; a later
        /// request for such a row reactivates instead of spawning.
        /// </summary>
        private readonly Dictionary<int, int> m_RecoverEntityRows = new Dictionary<int, int>();
        private readonly Dictionary<string, MapEntity> m_RecoverEntityDict = new Dictionary<string, MapEntity>();
        protected override void OnInit()
        {

        }
        /// <summary>
        /// Order matters: config and the composite collider are set up here once, before InitData
        /// loads a level.
        /// </summary>
        public void Init(MapSceneBase scene)
        {
 
            m_Scene = scene;
            InitConfig();
            CreateCompositeEntity();
        }


        private void InitConfig()
        {
            foreach (float id in DefaultConfigHelper.GetNoHpMultiplyEntityIdList())
            {
                m_NoHpMultiplyEntityIdDict.Add(id);
            }

            // Default tween duration used when callers pass a negative animation time.
            m_MoveTime = DefaultConfigHelper.GetMapEntityMoveTime();
            m_MoveUpTime = DefaultConfigHelper.GetMapEntityMoveUpTime();

        }
        /// <summary>
        /// Each call first destroys every active and parked object from the previous level. The
        /// DTOs are assigned before any spawning because spawning reads EntityDto and PlaceDto.
        /// </summary>
        public void InitData(MapEntityDTO mapEntityDTO, MapPlaceDTO mapPlaceDTO, MapConstDTO mapConstDTO, int mapBattleHeight)
        {
            ClearEntity();
            EntityDto = mapEntityDTO;
            PlaceDto = mapPlaceDTO;
            ConstDto = mapConstDTO;
            
            m_MapBattleHeight = mapBattleHeight;
            m_MapBottomBlankHeight = mapConstDTO.MapBottomBlankHeight;
            m_CurrMapBottomBlankHeight = m_MapBattleHeight - 1;

            // Fresh occupancy maps per level, so no cells from a previous level block placement.
            EntityMapDatas = new MapPlaceDTO();
            AheadAddMapDto = new MapPlaceDTO();

            //关卡刚开始的行数规则：
            InitDeformEntityPlaceData();

            // 数据添加方块生命值
            AddExtraHPForAllEntity();

            //添加这行的数据
            var rows = new List<int>();
            // With an empty list nothing is placed: CurrEntityRow becomes 0, no row matches, and
            // only MAP_ENTITY_CHANGE is sent.
            AddEntityOnRows(rows);

            m_SizeData = m_Battle.DataSystem.GetData<BallMapData>().MapRectData;
        }
        /// <summary>
        /// Puts the whole map on one layer and merges the child colliders into a single composite
        /// shape on this object.
        /// </summary>
        void CreateCompositeEntity()
        {
            // 统一图层服务，地图实体添加CompositeCollider2D，使得交互[PhysicsCircleCaster]点击响应更加精确
            base.gameObject.transform.SetAllLayer(LayerMask.NameToLayer("CubeCell"));
            // Adding CompositeCollider2D brings in a Rigidbody2D through Unity's component
            // requirement, which the GetComponent below then configures.
            CompositeCollider2D compositeCollider = base.gameObject.AddComponent<CompositeCollider2D>();
            compositeCollider.sharedMaterial = MapConst.MapPhysicsMaterial2D;
            // Synchronous generation rebuilds the merged shape as soon as a child collider
            // changes, so spawned or removed bricks take effect without delay.
            compositeCollider.generationType = CompositeCollider2D.GenerationType.Synchronous;
            compositeCollider.geometryType = CompositeCollider2D.GeometryType.Polygons;

            Rigidbody2D rigidBody = base.gameObject.GetComponent<Rigidbody2D>();
            // Frozen constraints and zero gravity keep the map body static when balls hit it;
            // continuous detection guards against fast balls passing through.
            rigidBody.constraints = RigidbodyConstraints2D.FreezeAll;
            rigidBody.angularDamping = 0f;
            rigidBody.gravityScale = 0;
            rigidBody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            base.gameObject.AddComponent<MapEntityCompositeCollider>();
        }
        private void InitDeformEntityPlaceData()
        {
        }

        /// <summary>
        /// Rows are 1-based level rows. Parked rows are reactivated first and returned as ignored,
        /// so the level data for them is not spawned a second time.
        /// </summary>
        public void AddEntityOnRows(List<int> rows)
        {
            CurrEntityRow = rows.Count == 0 ? 0 : rows.Max();
            var ignoreRows = AddRecoverEntityOnRows(rows);
            var placeDataList = GetEntityDataOnRows(rows, ignoreRows);

            if (placeDataList.Count <= 0)
            {
                // The change event fires even when nothing new is created, so listeners still
                // refresh after reactivations.
                GameEvent.Send(BattleEventEntity.MAP_ENTITY_CHANGE, true);
                return;
            }

            // 筛选出不在行数范围的数据
            int maxHeight = m_MapBattleHeight - m_CurrMapBottomBlankHeight;
            List<PlaceData> addList = new List<PlaceData>();
            foreach (var p in placeDataList)
            {
                bool hasEnd = p.PosList.Any(pos => pos.y > maxHeight);
                if (!hasEnd)
                {
                    addList.Add(p);
                }
            }
            AddEntityList(addList, MapConst.AddEntityType.Normal);
        }

        public void AddEntityList(List<PlaceData> placeDataList, MapConst.AddEntityType addEntityType)
        {
            foreach (var p in placeDataList)
            {
                AddEntity(p, addEntityType);
            }
        }

        /// <summary>
        /// Unknown entity ids are logged and nothing is spawned. The spawn works on a
        /// BattleDataUtil.Copy of the place data rather than the passed object.
        /// </summary>
        public void AddEntity(PlaceData placeDataOrigin, MapConst.AddEntityType addEntityType)
        {
            EntityData entityData;
            if (!EntityDto.DataDict.TryGetValue(placeDataOrigin.EntityId, out entityData))
            {
                Debug.LogError("Entity data not found for ID: " + placeDataOrigin.EntityId);
                return;
            }
            var placeData = BattleDataUtil.Copy(placeDataOrigin);
            var mapItem = CreateEntity(placeData, entityData, addEntityType);
            OnEntityCreate(mapItem);
        }
        /// <summary>
        /// Resolved through BattleFactory.CurrentBattle on each access, not through m_Battle.
        /// </summary>
        BattleResSystem ResSystem
        {
            get
            {
                return BattleFactory.CurrentBattle.m_ResSystem;
            }
        }
        /// <summary>
        /// The add controller for the given type runs BeforeAddLoad before the object exists and
        /// PostProcessAdd after it is parented here. This method itself does not register the
        /// result in EntityDict or EntityMapDatas.
        /// </summary>
        public MapItem CreateEntity(PlaceData placeData, EntityData entityData, MapConst.AddEntityType addEntityType)
        {
            var addCtrl = MapEntityAddFactory.GetAddCtrl(addEntityType);
            addCtrl.BeforeAddLoad(this, placeData);
            var go = ResSystem.CreateMapEntity(entityData.DB);
            go.SetParent(base.gameObject);
            addCtrl.PostProcessAdd(this, go, placeData, entityData);
            return go.GetComponent<MapItem>();
        }

        /// <summary>
        /// Base HP comes from the entity data and is scaled by the dynamic multiplier unless the DB
        /// id is in the no-multiply set.
        /// </summary>
        public int GetMaxHp(MapEntity entity)
        {
            int hp = entity.EntityData.HP;
            bool noHpMultiply = m_NoHpMultiplyEntityIdDict.Contains(entity.DB.id);
            if (!noHpMultiply)
            {
                // The dynamic multiplier is rounded to the nearest whole HP; for example 10 HP
                // times 1.25 gives 12 (12.5 rounds to even under Mathf.RoundToInt's banker's
                // rounding).
                float multiply = m_Battle.GetLogic<MapEntityDynamicHPLogic>().GetHpMultiply();
                hp = Mathf.RoundToInt(hp * multiply);
            }

            // Zero or negative HP, from data or from rounding (1 × 0.4 = 0.4 rounds to 0), is
            // logged and raised to 1, so the result is always at least 1.
            if (hp <= 0)
            {
                Debug.LogError($"方块{entity.DB.id} 设置的血量不能小于0，找策划改");
                hp = 1;
            }
            return hp;
        }


        /// <summary>
        /// Colliders become triggers. Ordinary blocks merge into the composite, while pass-by
        /// blocks stay out of it (None) and do not shape the solid outline.
        /// </summary>
        void OnEntityCreate(MapItem mapItem)
        {
            mapItem.gameObject.transform.SetParent(base.gameObject.transform);

            Collider2D coll = mapItem.Collider;
            coll.isTrigger = true;
            bool passBlock = mapItem.BlockType == MapConst.BlockType.PassByBlock;
            var compositeOperation = passBlock ? Collider2D.CompositeOperation.None : Collider2D.CompositeOperation.Merge;
            coll.compositeOperation = compositeOperation;

            GameEvent.Send(BattleEventEntity.MAP_ENTITY_CHANGE, true);
        }

        public void RecoverByReplay()
        {
        }

        /// <summary>
        /// For each requested row found in the recover set, the row is dropped from that set and
        /// returned as ignored. This happens whether or not every parked entity of the row passed
        /// the height check.
        /// </summary>
        public Dictionary<int, bool> AddRecoverEntityOnRows(List<int> rows)
        {
            var ignoreRows = new Dictionary<int, bool>();
            if (m_RecoverEntityRows.Count > 0)
            {
                int maxHeight = m_MapBattleHeight - m_CurrMapBottomBlankHeight;
                var recoverList = GetRecoverEntityOnRows(rows, maxHeight);

                // 刷新已恢复行
                foreach (int row in rows)
                {
                    if (m_RecoverEntityRows.ContainsKey(row))
                    {
                        m_RecoverEntityRows.Remove(row);
                        ignoreRows[row] = true;
                    }
                }

                foreach (MapEntity entity in recoverList)
                {
                    m_RecoverEntityDict.Remove(entity.Id);

                    // Moves the entity from parked back to active: place data from AheadAddMapDto
                    // to EntityMapDatas, object into EntityDict, reactivated with an idle
                    // collider.
                    AheadAddMapDto.RemovePlaceData(entity.Id);
                    EntityMapDatas.AddPlaceData(entity.PlaceData);
                    EntityDict[entity.Id] = entity;
                    entity.gameObject.SetActive(true);
                    entity.ItemCollider.SetState(MapConst.ItemColliderState.IDLE);

                    // 刷新y
                    float xOffset = entity.EntityData.DB.block_space[0] * 0.5f;
                    float yOffset = entity.EntityData.DB.block_space[1] * 0.5f;
                    entity.gameObject.transform.position = new Vector3(entity.PlaceData.Pos.x + xOffset, entity.PlaceData.Pos.y + yOffset + m_CurrMapBottomBlankHeight);
                }
                // 地图上已存在行，在回收列表里，则恢复
            }
            return ignoreRows;
        }

        /// <summary>
        /// Requested rows are 1-based while grid y is 0-based, so parked ids are looked up at y =
        /// row - 1 on all layers. Only entities whose every cell has y &lt;= maxY are returned.
        /// </summary>
        public List<MapEntity> GetRecoverEntityOnRows(List<int> rows, int maxY)
        {
            var mapEntityList = new List<MapEntity>();
            if (!m_RecoverEntityRows.IsNullOrEmpty())
            {
                foreach (int row in rows)
                {
                    if (m_RecoverEntityRows.ContainsKey(row))
                    {
                        List<string> ids = AheadAddMapDto.GetEntityIdListOnY(row - 1, MapPlacePosType.AllLayer);
                        foreach (string id in ids)
                        {
                            if (m_RecoverEntityDict.TryGetValue(id, out MapEntity entity))
                            {
                                bool isAllBelow = entity.PlaceData.PosList.All(pos => pos.y <= maxY);
                                if (isAllBelow)
                                    mapEntityList.Add(entity);
                            }
                        }
                        // 地图上已存在行，在回收列表里，则恢复
                    }
                }
            }
            return mapEntityList;
        }

        /// <summary>
        /// 地图上移
        /// </summary>
        public async UniTask EntityMoveUp(int count, Action callback = null)
        {
            for (int i = 0; i < count; i++)
            {
                await EntityMoveUpOneLine();
            }
            callback?.Invoke();
        }

        /// <summary>
        /// 上移单行动态实体
        /// </summary>
        private async UniTask EntityMoveUpOneLine(float moveAniTime = -1f, Action callBack = null)
        {
            if (moveAniTime < 0)
            {
                moveAniTime = m_MoveTime;
            }

            int moveNum = 1;
            // 删除最上行的砖块        
            var removeIds = GetRemoveBlockIdList(moveNum);

            m_CurrMapBottomBlankHeight += moveNum;

            // 更新方块位置
            foreach (var p in EntityDict)
            {
                MapEntity entity = p.Value;
                // Entities without drop_switch get no tween here, so their transforms keep their
                // old world position.
                if (!entity.EntityData.DB.drop_switch)
                    continue;

                Vector2 pos = GetBlockTargetPos(entity);
                Vector3 v3 = new Vector3(pos.x, pos.y);
                // DOKill(true) completes any running tween first, so the new move starts from the
                // previous target rather than from midway.
                entity.gameObject.transform.DOKill(true);
                entity.gameObject.transform.DOMove(v3, moveAniTime).SetEase(Ease.Linear);
            }

            GameEvent.Send(BattleEventEntity.MAP_ENTITY_CHANGE, false);

            await UniTask.WaitForSeconds(moveAniTime);

            RemoveBlockList(removeIds);
            // 记录已更新行
            for (int i = 1; i <= moveNum; i++)
            {
                int row = CurrEntityRow - i;
                m_RecoverEntityRows[row] = row;
            }

            CurrEntityRow -= moveNum;
            callBack?.Invoke();
        }

        /// <summary>
        /// 上顶一行，
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        public async UniTask RunMoveDownOneLine(Action callback, bool skipCreateAni = false)
        {
            if (!skipCreateAni)
            {
                //上顶的时候, 生成新的一行bubble 
                List<int> rows = new List<int>() { CurrEntityRow + 1 };
                AddEntityOnRows(rows);
            }
            await EntityMoveDown(1, callback);
        }

        /// <summary>
        /// Broadcasts the time the move will end (now + moveNum × moveTime), then lowers the
        /// offset. Entities are handled in ascending grid y so lower ones settle first.
        /// </summary>
        public async UniTask EntityMoveDown(int moveNum, Action callBack, float aniTime = -1f)
        {
            float moveTime = aniTime >= 0 ? aniTime : m_MoveTime;
            float totalMoveTime = Time.time + (moveNum * moveTime);
            GameEvent.Send(BattleEventEntity.s_AddMapEntityMoveAniTime, totalMoveTime);
            // 移动前的地图下方实体id列表
            HashSet<string> oldIds = new HashSet<string>();
            oldIds.AddRange(GetMapUnderEntityList());

            m_CurrMapBottomBlankHeight -= moveNum;
            List<MapEntity> entityList = new List<MapEntity>(EntityDict.Values);
            entityList.Sort((a, b) => a.PlaceData.Pos.y.CompareTo(b.PlaceData.Pos.y));
            // 方块形成连续的下移
            foreach (MapEntity entity in entityList)
            {
                int entityMoveNum = moveNum;
                // Entities without drop_switch have their grid y raised by moveNum while the
                // offset drops by the same amount, so their world position stays put. Example: y
                // 2, offset 5 -> 4 gives y 3, world 3 + 0.5 + 4 = 7.5 as before.
                if (!entity.EntityData.DB.drop_switch)
                {
                    BattleEntityUtil.ChangePlaceDataPos(entity.PlaceData, 0, moveNum);
                    entityMoveNum = 0;
                }

                int moveRowNum = 0;
                // Takes the first offset i from 0 to moveNum at which both the active and the
                // parked maps accept the footprint. The entity is pushed by that many rows, and
                // the rest of the move is what gets animated.
                for (int i = 0; i <= moveNum; i++)
                {
                    if (EntityMapDatas.CheckPosCanAdd(entity.PlaceData, 0, i) && AheadAddMapDto.CheckPosCanAdd(entity.PlaceData, 0, i))
                    {
                        moveRowNum = i;
                        break;
                    }
                }
                BattleEntityUtil.ChangePlaceDataPos(entity.PlaceData, 0, moveRowNum);

                entityMoveNum -= moveRowNum;

                // Only a positive net move is tweened; a drop entity pushed by its full move
                // count, or any non-drop entity, gets no animation.
                if (entityMoveNum > 0)
                {
                    Vector3 v3 = GetBlockTargetPos(entity);
                    entity.gameObject.transform.DOKill();
                    entity.gameObject.transform.DOMove(v3, moveTime).SetEase(Ease.Linear);
                }
            }

            // 加上移动后的地图下方实体id列表
            oldIds.AddRange(GetMapUnderEntityList());

            // Cover state is refreshed for entities under a second-layer cell both before and
            // after the move, so blocks that became covered or uncovered switch their colliders.
            foreach (string id in oldIds)
            {
                RefreshBlockUnderStatus(EntityDict[id]);
            }

            await UniTask.WaitForSeconds(moveTime);

            // After the animation, bricks that reached the bottom are triggered, and then the
            // clear latch is reset if targets remain.
            CheckLineUpperAssistBlock();

            CheckBlockClearFlag();

            callBack?.Invoke();
        }

        /// <summary>
        /// For every (x, y) that has a second-layer entry, returns the first-layer entity at that
        /// cell, meaning the bricks that have something over them. An id can repeat, and callers
        /// collect the result into a HashSet.
        /// </summary>
        IEnumerable<string> GetMapUnderEntityList()
        {
            List<string> oldIds = new List<string>();
            foreach (var (x, yStringDict) in EntityMapDatas.MapDictLayer2)
            {
                foreach (var (y, _) in yStringDict)
                {
                    string entityId = EntityMapDatas.GetEntityIdOnPos(x, y, MapPlacePosType.Layer1);
                    if (entityId != null)
                    {
                        oldIds.Add(entityId);
                    }
                }
            }
            return oldIds;
        }

        /// <summary>
        /// Among entities that reached the bottom line, each uncovered one whose block_type is in
        /// s_ReachBottomAutoEffectBlock is hurt by its full MaxHP. One refresh event is sent if any
        /// was hit.
        /// </summary>
        public void CheckLineUpperAssistBlock()
        {
            var mapEntityList = CheckLineUpperHaveBlock(1);
            if (!mapEntityList.IsNullOrEmpty())
            {
                int hurt = 0;
                foreach (MapEntity mapEntity in mapEntityList)
                {
                    if (!mapEntity.isBeCover && MapConst.s_ReachBottomAutoEffectBlock.Contains(mapEntity.EntityData.DB.block_type))
                    {
                        hurt++;
                        mapEntity.ItemCollider.HurtItem(mapEntity.ItemCollider.MaxHP, false);
                    }
                }
                if (hurt > 0)
                {
                    GameEvent.Send(BattleEventEntity.MAP_ENTITY_HURT_REFRESH, true);
                }
            }
        }

        public List<MapEntity> CheckLineUpperHaveBlock(int line)
        {
            List<MapEntity> mapEntityList = new List<MapEntity>();
            foreach (var p in EntityDict)
            {
                MapEntity entity = p.Value;
                //累计高度小于给定值
                if (m_CurrMapBottomBlankHeight + entity.PlaceData.Pos.y < line)
                {
                    mapEntityList.Add(entity);
                }
            }
            return mapEntityList;
        }

        /// <summary>
        /// Moves down until the configured bottom blank is reached; height 12 and blank 2 give 12 -
        /// 2 - 1 = 9 single-line steps, each spawning the next row.
        /// </summary>
        public async UniTask EntitySpeedDown()
        {
            //逆向拿到hight的最大值， 一直move到最大值
            int moveCount = m_MapBattleHeight - m_MapBottomBlankHeight - 1;
            await RunMoveDownSpeedUp(null, null, moveCount);
        }

        /// <summary>
        /// 向下移动count次
        /// </summary>
        /// <param name="moveCount"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public async UniTask RunMoveDownSpeedUp(Action callback, Action callbackStep, int moveCount)
        {
            int count = 0;
            while (count < moveCount)
            {
                count += 1;
                await RunMoveDownOneLine(callbackStep, false);
            }
            callback?.Invoke();
        }

        /// <summary>
        /// Parks rather than destroys: place data goes to AheadAddMapDto, the entity goes to the
        /// recover dictionary with its animation reset, and the object is deactivated. An id
        /// missing from either map is simply skipped for that part.
        /// </summary>
        public void RemoveBlockList(HashSet<string> removeIds)
        {
            foreach (string id in removeIds)
            {
                if (EntityMapDatas.DataDict.TryGetValue(id, out PlaceData placeData))
                {
                    AheadAddMapDto.AddPlaceData(placeData);
                    EntityMapDatas.RemovePlaceData(id);
                }
                if (EntityDict.TryGetValue(id, out MapEntity entity))
                {
                    m_RecoverEntityDict[id] = entity;
                    EntityDict.Remove(id);


                    var playAnimCtrl = entity.ItemCollider.AnimPlayer;
                    if (playAnimCtrl != null)
                        playAnimCtrl.ResetAnima();
                    entity.gameObject.SetActive(false);
                }
            }
        }
        //抛出实体
        public void RemoveEntityList(List<string> placeIdList)
        {
            foreach (string p in placeIdList)
            {
                RemoveEntity(p);
            }
            GameEvent.Send(BattleEventEntity.MAP_ENTITY_CHANGE, false);
        }

        /// <summary>
        /// The event is sent only when an entity was actually removed.
        /// </summary>
        public void RemoveEntityWithNotify(string placeId)
        {
            if (RemoveEntity(placeId))
            {
                GameEvent.Send(BattleEventEntity.MAP_ENTITY_CHANGE, false);
            }
        }

        /// <summary>
        /// Destroys an active entity. For overlay pieces, the ids beneath are read before the place
        /// data is removed, because the lookup needs the data still in the map. Those entities are
        /// then re-checked for cover. Parked entities are not in EntityDict, so this path returns
        /// false for them.
        /// </summary>
        public bool RemoveEntity(string placeId)
        {
            bool removeResult = EntityDict.TryGetValue(placeId, out MapEntity mapEntity);
            if (removeResult)
            {
                GameObject.Destroy(mapEntity.gameObject);
                EntityDict.Remove(placeId);
                List<string> underEntityIds = null;
                if (mapEntity.PlaceData.IsOverlay)
                {
                    underEntityIds = EntityMapDatas.GetBlockUnderBlock(placeId);
                }
                EntityMapDatas.RemovePlaceData(placeId);
                if (underEntityIds != null)
                {
                    foreach (string p in underEntityIds)
                    {
                        if (EntityDict.TryGetValue(p, out MapEntity entity))
                        {
                            RefreshBlockUnderStatus(entity);
                        }
                    }
                }
            }
            else
            {
                Debug.LogWarning($"尝试移除不存在的实体，PlaceId: {placeId}");
            }
            return removeResult;
        }

        /// <summary>
        /// Level place data uses 0-based y while rows are 1-based, hence the +1. Matches are then
        /// slid toward the lowest requested row so that pieces do not float above the bricks
        /// already present.
        /// </summary>
        public List<PlaceData> GetEntityDataOnRows(List<int> rows, Dictionary<int, bool> ignoreRows)
        {
            List<PlaceData> placeDataList = new List<PlaceData>();

            //筛选需要添加的数据
            foreach (PlaceData p in PlaceDto.Data)
            {
                //真实坐标要加上地图基础值
                int realPosY = p.Pos.y + 1;
                //已存在的行不需要重复添加
                if (ignoreRows == null || !ignoreRows.ContainsKey(realPosY))
                {
                    if (rows.Contains(realPosY))
                    {
                        placeDataList.Add(p);
                    }
                }
            }

            // Returning here also keeps rows.Max() below from running on an empty list, since no
            // match is possible without rows.
            if (placeDataList.Count <= 0)
                return placeDataList;

            MapPlaceDTO tempCreateEntityMapData = new MapPlaceDTO();
            //找到最低位置，防止倒地的方块浮在半空中
            int minRow = rows.Max() - 1;

            int move = 0;
            //调整位置, 往下滑动
            for (int p = 0; p < placeDataList.Count + move; p++)
            {
                // Each dropped item shrinks the list, so the index is shifted back by the number
                // dropped so far, which revisits the same slot.
                int index = p - move;

                PlaceData placeData = placeDataList[index];
                int num = minRow - placeDataList[index].Pos.y;
                bool noFreeSlot = true;
                for (int i = 0; i <= num; i++)
                {
                    // A slot must be free in the active map, the parked map and this batch's own
                    // temporary map, so pieces spawned together do not overlap.
                    if (EntityMapDatas.CheckPosCanAdd(placeData, 0, i) && AheadAddMapDto.CheckPosCanAdd(placeData, 0, i) && tempCreateEntityMapData.CheckPosCanAdd(placeData, 0, i))
                    {
                        // Before a non-zero shift, an entry that PlaceDto.CheckIsCopy does not
                        // report as a copy is replaced in the list by a BattleDataUtil.Copy, and
                        // the shift is applied to that replacement.
                        if (i > 0 && !PlaceDto.CheckIsCopy(placeData))
                        {
                            var newPlaceData = BattleDataUtil.Copy(placeData);
                            placeDataList[index] = newPlaceData;
                            placeData = placeDataList[index];
                        }
                        BattleEntityUtil.ChangePlaceDataPos(placeData, 0, i);
                        tempCreateEntityMapData.AddPlaceData(placeData);
                        noFreeSlot = false;
                        break;
                    }
                }
                // A piece with no free offset is shifted past the range and removed from the
                // result. The loop bound grows by move so that the remaining items are still
                // visited: with 3 items and one dropped, p runs from 0 to 3.
                if (noFreeSlot)
                {
                    if (!PlaceDto.CheckIsCopy(placeDataList[index]))
                    {
                        placeDataList[index] = BattleDataUtil.Copy(placeDataList[index]);
                    }
                    BattleEntityUtil.ChangePlaceDataPos(placeDataList[index], 0, num + 1);
                    placeDataList = placeDataList.Where((_, idx) => idx != index).ToList();
                    move += 1;
                }
            }
            return placeDataList;
        }

        /// <summary>
        /// Scans world rows m_MapBattleHeight - offset down to m_MapBattleHeight - (offset +
        /// moveNum) on both layers. One row further, only pieces one cell tall are taken. Example:
        /// height 12, offset 9, moveNum 1 scans rows 3 and 2 fully, and row 1 for one-tall pieces.
        /// </summary>
        public HashSet<string> GetRemoveBlockIdList(int moveNum)
        {
            int maxBlock = m_CurrMapBottomBlankHeight + moveNum;
            // Width 7.0 gives columns 0 to 6.
            int maxX = (int)(m_SizeData.width - 1f);
            HashSet<string> removeIds = new HashSet<string>();
            for (int i = m_CurrMapBottomBlankHeight; i <= maxBlock; i++)
            {
                int row = m_MapBattleHeight - i;
                for (int j = 0; j <= maxX; j++)
                {
                    string layer1 = EntityMapDatas.GetEntityIdOnPos(j, row, MapPlacePosType.Layer1);
                    if (!layer1.IsNullOrEmpty())
                    {
                        removeIds.Add(layer1);
                    }
                    string layer2 = EntityMapDatas.GetEntityIdOnPos(j, row, MapPlacePosType.Layer2);
                    if (!layer2.IsNullOrEmpty())
                    {
                        removeIds.Add(layer2);
                    }
                }
            }
            int lastRow = m_MapBattleHeight - maxBlock - 1;
            for (int j = 0; j <= maxX; j++)
            {
                string layer1 = EntityMapDatas.GetEntityIdOnPos(j, lastRow, MapPlacePosType.Layer1);
                if (!layer1.IsNullOrEmpty())
                {
                    if (EntityMapDatas.DataDict[layer1].Size[1] == 1)
                    {
                        removeIds.Add(layer1);
                    }
                }
                string layer2 = EntityMapDatas.GetEntityIdOnPos(j, lastRow, MapPlacePosType.Layer2);
                if (!layer2.IsNullOrEmpty())
                {
                    if (EntityMapDatas.DataDict[layer2].Size[1] == 1)
                    {
                        removeIds.Add(layer2);
                    }
                }
            }
            return removeIds;
        }



        /// <summary>
        /// 刷新方块在图层中的状态
        /// </summary>
        /// <param name="mapEntity"></param>
        public void RefreshBlockUnderStatus(MapEntity mapEntity)
        {
            bool isCover = EntityMapDatas.CheckIsBlockBeCover(mapEntity.Id);
            mapEntity.isBeCover = isCover;
            SetBlockEnable(mapEntity, !isCover);
        }

        /// <summary>
        /// 方块交互触发器的状态开关
        /// </summary>
        /// <param name="mapEntity"></param>
        public void SetBlockEnable(MapEntity mapEntity, bool isEnable)
        {
            mapEntity.ItemCollider.SetColliderActive(isEnable);
        }

        public void AddExtraHPForAllEntity()
        {

        }

        /// <summary>
        /// Parked objects are destroyed along with active ones, and the recover rows are forgotten,
        /// so a new level starts with an empty pool.
        /// </summary>
        private void ClearEntity()
        {
            foreach (var p in m_RecoverEntityDict.Values)
            {
                UnityEngine.GameObject.Destroy(p.gameObject);
            }
            m_RecoverEntityDict.Clear();
            m_RecoverEntityRows.Clear();
            if (EntityDict.IsNullOrEmpty())
                return;

            foreach (var p in EntityDict.Values)
            {
                UnityEngine.GameObject.Destroy(p.gameObject);
            }
            EntityDict.Clear();
        }


        /// <summary>
        /// Sends MAP_BLOCK_CLEAR once, when no target without ignore_allcleaer remains and no place
        /// data is parked; the round id sent is always 0.
        /// </summary>
        public void CheckBlockClear()
        {
            if (!m_SendMapBlockClear)
            {
                bool validBlockFlag = CheckAttackValidTargetIncludeCreating("ignore_allcleaer");
                bool blockClear = !validBlockFlag && AheadAddMapDto.Data.Count <= 0;
                if (blockClear)
                {
                    m_SendMapBlockClear = true;
                    //清空地图奖励
                    int addRoundId = 0;
                    GameEvent.Send(NoticeConst.MAP_BLOCK_CLEAR, addRoundId);
                }
            }
        }

        /// <summary>
        /// Reopens the latch whenever a valid target exists, so a later clear is announced again;
        /// EntityMoveDown calls it after every move.
        /// </summary>
        public void CheckBlockClearFlag()
        {
            var attackChecker = CheckAttackValidTargetIncludeCreating("ignore_allcleaer");
            if (attackChecker)
                m_SendMapBlockClear = false;
        }

        /// <summary>
        /// 检查是否有需要攻击的目标
        /// </summary>
        /// <param name="ignoreFlag">要忽略的标签, 例如 "ignore_allcleaer"</param>
        /// <returns>true 表示有需要攻击的目标, false 表示没有</returns>
        public bool CheckAttackValidTargetIncludeCreating(string ignoreFlag)
        {
            if (EntityMapDatas?.DataDict == null || EntityMapDatas.DataDict.Count == 0)
                return false;

            bool hasValidTarget = false;

            if (ignoreFlag != null)
            {
                foreach (var kvp in EntityMapDatas.DataDict)
                {
                    string entityId = kvp.Value.EntityId;

                    // 获取实体数据
                    if (EntityDto != null && EntityDto.DataDict.TryGetValue(entityId, out var entityData))
                    {
                        // 根据标签过滤条件判断
                        if (ignoreFlag == "ignore_allcleaer")
                        {
                            if (entityData.DB.ignore_allcleaer)
                                continue; // 跳过被标记忽略的方块

                            hasValidTarget = true;
                            break; // 找到需要攻击的方块后立即退出
                        }
                        else if (ignoreFlag == "ignore_warning")
                        {
                            if (!entityData.DB.ignore_warning)
                            {
                                hasValidTarget = true;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // 需要清空普通块，直接返回true
                hasValidTarget = true;
            }

            return hasValidTarget;
        }


        /// <summary>
        /// Each distinct DB name receives its own sorting base the first time it is seen; the
        /// running maximum then advances past the value returned plus one. Example: base 0 and a
        /// return of 3 move the next name's base to 4. Later bricks with the same name reuse their
        /// base.
        /// </summary>
        public void ChangeBlockLayer(GameObject g, EntityData entityData, string sortGroupName)
        {
            bool first = !m_EntitySortingDict.ContainsKey(entityData.DB.name);
            if (first)
            {
                m_EntitySortingDict[entityData.DB.name] = m_EntitySortingMax;
            }
            int maxSorting = g.SetRendererSortAutoIncrement(sortGroupName, m_EntitySortingDict[entityData.DB.name]);
            if (first)
            {
                m_EntitySortingMax += maxSorting + 1;
            }
        }

        /// <summary>
        /// 获取方块的目标坐标点
        /// </summary>
        /// <param name="entity">方块数据</param>
        /// <returns>方块目标坐标点</returns>
        public Vector2 GetBlockTargetPos(MapEntity entity)
        {
            float x = entity.PlaceData.Pos.x + entity.DB.block_space[0] * 0.5f;
            float y = entity.PlaceData.Pos.y + entity.DB.block_space[1] * 0.5f + m_CurrMapBottomBlankHeight;
            return new Vector2(x, y);
        }

        /// <summary>
        /// Only stores the value; GetAnimSpeed returns it, and nothing here applies it.
        /// </summary>
        public void SetAnimSpeed(float speed)
        {
            this.m_PlayAnimSpeed = speed;

        }

        public float GetAnimSpeed()
        {
            return this.m_PlayAnimSpeed;
        }

        // 地图底部中立方块释放地上
        public void ClearAllEntity()
        {
            foreach (var p in EntityDict)
            {
                var entity = p.Value;
                entity.ItemCollider.HurtItem(entity.ItemCollider.MaxHP, false);
            }
        }

        /// <summary>
        /// Forwards the per-frame clear to each active entity's collider; parked entities are
        /// skipped.
        /// </summary>
        public void ClearFrame()
        {
            foreach (var entity in EntityDict.Values)
            {
                entity.ItemCollider.ClearFrame();
            }
        }
    }
}
