/*
 * Default steps for putting a block onto the map. BeforeAddLoad records the placement in the map
 * data, drops it from the ahead-add data and, for an overlay, refreshes the blocks beneath it.
 * PostProcessAdd then calls DefaultAdd, which builds the MapEntity, attaches the collider
 * component and registers the entity. DefaultAdd also sets the physics and render layers, resizes
 * deformable blocks, positions the object and announces its creation. Subclasses can override
 * either step.
 */
using UniFramework;
using UniFramework.Event;
using UniFramework.Utils;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapEntityAddBaseCtrl : IMapEntityAddCtrl
    {
        public virtual void BeforeAddLoad(MapEntityCtrl mapEntityCtrl, PlaceData placeData)
        {
            mapEntityCtrl.EntityMapDatas.AddPlaceData(placeData);
            mapEntityCtrl.AheadAddMapDto.RemovePlaceData(placeData.Id);
            if (placeData.IsOverlay)
            {
                // Blocks under an overlay change status, so each one found in EntityDict is
                // refreshed; ids missing from it are skipped.
                var underBlock = mapEntityCtrl.EntityMapDatas.GetBlockUnderBlock(placeData.Id);
                foreach (var entityId in underBlock)
                {
                    mapEntityCtrl.EntityDict.TryGetValue(entityId, out var mapEntity);
                    if (mapEntity != null)
                    {
                        mapEntityCtrl.RefreshBlockUnderStatus(mapEntity);
                    }
                }
            }
        }

        public virtual void PostProcessAdd(MapEntityCtrl mapEntityCtrl, GameObject gameObject, PlaceData placeData, EntityData entityData)
        {
            DefaultAdd(mapEntityCtrl, gameObject, placeData, entityData);
        }

        /// <summary>
        /// An entity passed in is reused as is; otherwise a fresh one starts with no pending hurt
        /// or destroy and its configured block type.
        /// </summary>
        protected MapEntity DefaultAdd(MapEntityCtrl mapEntityCtrl, GameObject gameObject, PlaceData placeData, EntityData entityData, MapEntity mapEntity = null)
        {
            if (mapEntity == null)
            {
                mapEntity = new MapEntity()
                {
                    Id = placeData.Id,
                    PlaceData = placeData,
                    EntityData = entityData,
                    DestroyReady = false,
                    HurtReady = 0,
                    CurrBlockType = entityData.DB.block_type,
                };
            }

            var initData = BattleDataUtil.CreateInitData(entityData.DB);
            // Max HP is overridden with the controller's value for this entity.
            initData.MaxHP = mapEntityCtrl.GetMaxHp(mapEntity);
            var itemCollider = MapItemFactory.CreateEntity(gameObject, initData);

            gameObject.GetComponent<Collider2D>().sharedMaterial = MapConst.MapPhysicsMaterial2D;
            // The indexer replaces any entity already stored under this id.
            mapEntityCtrl.EntityDict[mapEntity.Id] = mapEntity;
            // ItemCollider must be assigned before SetAniSpeed and the later calls that go through
            // it.
            mapEntity.ItemCollider = itemCollider;
            mapEntity.ItemCollider.SetAniSpeed(mapEntityCtrl.GetAnimSpeed());
            mapEntityCtrl.RefreshBlockUnderStatus(mapEntity);
            
            // Blocks whose destroy switch is PassByTriggerNormal go on the TirggerCell layer, and
            // all others go on CubeCell.
            var blockLayer = entityData.DB.destory_switch == MapConst.BlockDestroyType.PassByTriggerNormal
                ? LayerMask.NameToLayer("TirggerCell")
                : LayerMask.NameToLayer("CubeCell");
            gameObject.transform.SetAllLayer(blockLayer);
            mapEntity.ItemCollider.SetState(MapConst.ItemColliderState.IDLE);

            var layerName = placeData.IsOverlay ? "BlockLayer2" : "Block";
            mapEntityCtrl.ChangeBlockLayer(gameObject, entityData, layerName);
            if (entityData.DB.block_deform)
            {
                // Deformable blocks are stretched to block_space, using the current width as one
                // unit. For example, block_space [2, 1] with a renderer size of (1, 1) becomes (2,
                // 1), and the box collider, if present, is scaled the same way.
                var boxSize = new Vector2(entityData.DB.block_space[0], entityData.DB.block_space[1]);

                var spriteReners = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
                foreach (var spriteRenderer in spriteReners)
                {
                    spriteRenderer.size = boxSize * spriteRenderer.size.x;
                }

                var boxCollider = gameObject.GetComponent<BoxCollider2D>();
                if (boxCollider != null)
                {
                    boxCollider.size = boxSize * boxCollider.size.x;
                }
            }

            var spriteRenders = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var spriteRenderer in spriteRenders)
            {
                // Every sprite, including those on inactive children, is shown only inside sprite
                // masks.
                spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            }

            var targetPos = mapEntityCtrl.GetBlockTargetPos(mapEntity);
            gameObject.transform.position = new Vector3(targetPos.x, targetPos.y, 0);
            GameEvent.Send(BattleEventEntity.MAP_ENTITY_CREATE, mapEntity);

            return mapEntity;
        }
    }
}
