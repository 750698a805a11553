/*
 * Static factory that turns a block object and its init data into a MapItem. CreateEntity adds the
 * collider component for the block type, initialises it, and sets the layer from the destroy type.
 * The two other creators return null.
 */
using UnityEngine;



namespace BrickGame.Battle
{
    public static class MapItemFactory
    {
        public static MapItem CreateEntityByConfig()
        {
            // 暂时空   配置文件方式可以读取不同类型
            return null;
        }

        // 数据源来自保存
        public static MapItem CreateEntityByData()
        {
            //暂时，读取存档的方式可以 设置不同类型
            return null;
        }


        public static MapItem CreateEntity(GameObject item, BlockInitData data)
        {
            // 逻辑碰撞机
            MapItem mapItem = BattleMapItemUtil.CreateCollider(item, data.BlockType);

            // Init must follow creation so that HP and the config-backed properties are valid.
            mapItem.Init(data);

            // 设置图层 
            BattleMapItemUtil.SetLayer(item, data.DestroyType);


            return mapItem;
        }
    }
}
