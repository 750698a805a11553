/*
 * Runtime record for one placed map block, pairing its place and config data with its collider. DB
 * and gameObject read through EntityData and ItemCollider, so those must be set first.
 */
using DG.Tweening;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapEntity
    {
        public string Id;
        public EntityData EntityData;

        public PlaceData PlaceData;

        public MapItem ItemCollider;

        //当前变形状态
        public MapConst.BlockType CurrBlockType;
        public bool isBeCover;

        /// <summary>
        /// 实体即将受到的伤害数量
        /// </summary>
        public int HurtReady;

        /// <summary>
        /// 实体即将是否销毁
        /// </summary>
        public bool DestroyReady;

        public Vector3 Pos;

        public BlockConfig DB => EntityData.DB;
        public GameObject gameObject => ItemCollider.gameObject;
    }
}
