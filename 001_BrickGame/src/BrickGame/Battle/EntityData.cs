/*
 * Serializable runtime record of one map entity with its Id, BlockId and current HP. It is built
 * from a MapEntityConfig or copied from another instance.
 */
using System;
using BrickGame.Config;

namespace BrickGame.Battle
{
    /// <summary>
    ///     当前存在的或者Map上的物品
    /// </summary>
    [Serializable]
    public class EntityData
    {
        public string Id; //唯一ID
        public int BlockId; //物品的BlockId（用于确定）
        public int HP; // Entity物品当前的血量
        private BlockConfig m_DB;

        public float hpMulti = 1;
        public EntityData()
        {
        }

        public EntityData(MapEntityConfig config)
        {
            Id = config.Id;
            BlockId = config.BlockId;
            HP = config.HP;
        }

        /// <summary>
        /// Looks up the BlockConfig on first access and caches it, so a later change to BlockId
        /// does not refresh it.
        /// </summary>
        public BlockConfig DB => m_DB ?? (m_DB = ConfigMgr.BlockConfigAccessor.GetConfig(BlockId));

        /// <summary>
        /// Copies Id, BlockId and HP from the argument, not from this instance. hpMulti stays 1 and
        /// the config cache starts empty.
        /// </summary>
        public EntityData CopyData(EntityData entityData)
        {
            var newEntityData = new EntityData();
            newEntityData.Id = entityData.Id;
            newEntityData.BlockId = entityData.BlockId;
            newEntityData.HP = entityData.HP;
            return newEntityData;
        }
    }
}
