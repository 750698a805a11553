/*
 * Attaches the right MapItem component and render layer to a block's GameObject, and finds which
 * block a 2D collision hit. Lookups go through two static tables keyed by block type and destroy
 * type. Any key missing from a table falls back to MapItemCollider or the "CubeCell" layer.
 * GetCollisionId returns a block's ItemId, or "Wall" when no MapItemCollider is found on the hit
 * object or its children.
 */
using System.Collections.Generic;
using System.Linq;
using UniFramework.Utils;
using UnityEngine;

namespace BrickGame.Battle
{
    public static class BattleMapItemUtil
    {
        /// <summary>
        /// Block types that need a MapItem subclass other than the default MapItemCollider. Only
        /// PassByBlock is listed.
        /// </summary>
        private static readonly
            Dictionary<MapConst.BlockType, System.Type> m_BlockColliderDict = new Dictionary<MapConst
                .BlockType, System.Type>()
            {
                [MapConst.BlockType.PassByBlock] = ValidateType<MapItemPassBy>(),
            };

        /// <summary>
        /// Destroy types that use a different layer name from the default "CubeCell".
        /// </summary>
        private static readonly Dictionary<MapConst.BlockDestroyType, string>
            m_BlockLayerDict = new Dictionary<MapConst.BlockDestroyType, string>()
            {
                [MapConst.BlockDestroyType.PassByTriggerNormal] = "TirggerCell"
            };

        /// <summary>
        /// The MapItem constraint makes the compiler reject any table entry that is not a MapItem
        /// type.
        /// </summary>
        private static System.Type ValidateType<T>()
            where T : MapItem
        {
            return typeof(T);
        }


        public static MapItem CreateCollider(GameObject item, MapConst.BlockType blockType)
        {
            if (m_BlockColliderDict.TryGetValue(blockType, out var colliderType))
            {
                // AddComponent with a runtime Type returns a Component, so it is cast back to
                // MapItem.
                return item.AddComponent(colliderType) as MapItem;
            }
            else
            {
                return item.AddComponent<MapItemCollider>();
            }
        }

        public static void SetLayer(GameObject item, MapConst.BlockDestroyType destroyType)
        {
            if (m_BlockLayerDict.TryGetValue(destroyType, out var layerName))
            {
                // The layer is applied to the item's whole transform hierarchy through
                // RendererUtil.
                RendererUtil.SetAllLayer(item.transform, LayerMask.NameToLayer(layerName));
            }
            else
            {
                RendererUtil.SetAllLayer(item.transform, LayerMask.NameToLayer("CubeCell"));
            }
        }

        /// <summary>
        /// Falls back to "Wall" with a null item when neither the hit object nor its children carry
        /// a MapItemCollider.
        /// </summary>
        public static string GetCollisionId(this Collision2D collision, out MapItemCollider item)
        {
            var component = collision.gameObject.GetComponent<MapItemCollider>();
            if (component == null)
            {
                // Blocks merged into the composite are hit through its owner: take the nearest block.
                Vector2 point = collision.GetContact(0).point;
                // Ranks the child blocks by distance from their transform position to the first
                // contact point.
                component = collision.gameObject.GetComponentsInChildren<MapItemCollider>()
                    .OrderBy(child => Vector2.Distance(child.transform.position, point)).FirstOrDefault();
            }

            if (component != null)
            {
                item = component;
                return item.ItemId;
            }

            item = null;

            return "Wall";
        }
    }
}
