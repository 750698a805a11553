/*
 * Records which map entities die and how often, counted by entity id, block type, target group and
 * block id. It also keeps per-round hurt totals, heal counts and effects. Two reset scopes exist:
 * RoundStartClear wipes the round fields and ClearFrame empties the per-frame lists, so each must
 * be called at its own boundary. DieCount and the four die dictionaries are never reset by this
 * class. CopyByReplay puts a snapshot of the public state into a new instance.
 */
using System.Collections.Generic;
using static BrickGame.Battle.MapConst;

namespace BrickGame.Battle
{
    /// <summary>
    ///     记录回合地图物体破坏状态的数据
    /// </summary>
    public class BattleMapEntityData : IBattleData
    {
        /// <summary>
        ///     记录物体的死亡数目
        ///     Dictionary 死亡的物体
        ///     int 死亡的数量
        /// </summary>
        public Dictionary<string, int> DieItemDict = new();

        /// <summary>
        /// Counts deaths per block type, read from the entity's BlockConfig block_type.
        /// </summary>
        public Dictionary<BlockType, int> DieTypeItemDict = new();
        /// <summary>
        /// Counts deaths per target group; only entities with a positive target_group_id are
        /// counted here.
        /// </summary>
        public Dictionary<int, int> DieTargetGroupIdItemDict = new Dictionary<int, int>();
        /// <summary>
        /// Counts deaths by BlockId for entities without a positive target group. Each death
        /// therefore goes into exactly one of these two dictionaries.
        /// </summary>
        public Dictionary<int, int> DieBlockIdItemDict = new Dictionary<int, int>();

        /// <summary>
        /// Entities recorded since the last ClearFrame, in order. The same entity appears twice if
        /// AddDie is called twice for it.
        /// </summary>
        public List<MapEntity> FrameDieItemList = new();

        /// <summary>
        ///     记录本轮死亡的方块
        /// </summary>
        public Dictionary<string, MapEntity> RoundDieList = new();


        public Dictionary<int, int> RoundEntityHurtCount = new(); // 记录回血数量
        public List<BattleEffectInfo> RoundEffectIdList = new(); //记录本轮播放了哪些特效

        private readonly List<float> m_FrameEnergyList = new();
        
        /// <summary>
        /// Running total since construction; unlike RoundDieCount, RoundStartClear does not reset
        /// it.
        /// </summary>
        public int DieCount { get; private set; }

        /// <summary>
        ///     本帧受击数量
        /// </summary>
        public int RoundHurtCount { get; private set; }

        public int RoundDieCount { get; private set; }

        public void Init()
        {
        }

        /// <summary>
        ///     记录数据用于回放
        /// </summary>
        public BattleMapEntityData CopyByReplay()
        {
            // The collections are new containers, so clearing this instance later leaves the
            // snapshot's entries intact. The MapEntity objects inside are shared with this
            // instance.
            BattleMapEntityData cache = new()
            {
                DieItemDict = new Dictionary<string, int>(DieItemDict),
                DieTypeItemDict = new(DieTypeItemDict),
                DieTargetGroupIdItemDict = new(DieTargetGroupIdItemDict),
                DieBlockIdItemDict = new(DieBlockIdItemDict),
                FrameDieItemList = new List<MapEntity>(FrameDieItemList),
                DieCount = DieCount,
                RoundHurtCount = RoundHurtCount,
                RoundDieCount = RoundDieCount,
                RoundDieList = new(RoundDieList),
                RoundEntityHurtCount = new (RoundEntityHurtCount),
                RoundEffectIdList = new(RoundEffectIdList),
            };
            return cache;
        }

        public void RecoverByReplay(BattleMapEntityData cache)
        {
          
        }
        /// <summary>
        /// 添加死亡方块，用于统计单个方块死亡的数量
        /// </summary>
        /// <param name="entityItem"></param>
        public void AddDie(MapEntity entityItem)
        {
            RoundDieCount++;
            DieCount++;
            int num;
            // TryGetValue leaves num at 0 for an id not seen before, so the first death stores 1.
            DieItemDict.TryGetValue(entityItem.EntityData.Id, out num);
            DieItemDict[entityItem.EntityData.Id] = num + 1;
            var blockType = entityItem.EntityData.DB.block_type;
            int blockTypeNum;
            DieTypeItemDict.TryGetValue(blockType, out blockTypeNum);
            DieTypeItemDict[blockType] = blockTypeNum + 1;
            var targetGroupId = entityItem.EntityData.DB.target_group_id;
            // A target_group_id of 0 or below counts by BlockId instead. For example, group 0 with
            // BlockId 12 increments DieBlockIdItemDict[12].
            if (targetGroupId <= 0)
            {
                var blockId = entityItem.EntityData.BlockId;
                int blockIdNum;
                DieBlockIdItemDict.TryGetValue(blockId, out blockIdNum);
                DieBlockIdItemDict[blockId] = blockIdNum + 1;
            }
            else
            {
                int targetGroupIdNum;
                DieTargetGroupIdItemDict.TryGetValue(targetGroupId, out targetGroupIdNum);
                DieTargetGroupIdItemDict[targetGroupId] = targetGroupIdNum + 1;
            }
            
            // Stores the entity's world position as it was when the death was recorded.
            entityItem.Pos = entityItem.gameObject.transform.position;
            FrameDieItemList.Add(entityItem);

            //记录到死亡本轮死亡记录列表
            RoundDieList[entityItem.Id] = entityItem;
        }

        public void AddHurt(MapEntity entityItem)
        {
            // Adds the collider's per-frame hurt count, so two calls for one entity in the same
            // frame count those hits twice.
            RoundHurtCount+= entityItem.ItemCollider.FrameItemHurtCount;
        }

        public void AddHurtCount(int entityDBId, int hurtCount) {
            int num;
            RoundEntityHurtCount.TryGetValue(entityDBId, out num);
            // Accumulates per entityDBId: calls with 3 and then 2 for id 7 leave 5.
            RoundEntityHurtCount[entityDBId] = num + hurtCount;
        }

        /// <summary>
        ///     获取回合Combo数量
        /// </summary>
        /// <returns></returns>
        public int GetComboNum()
        {
            // The combo is the round's accumulated hurt count, so it restarts at 0 after
            // RoundStartClear.
            return RoundHurtCount;
        }

        /// <summary>
        /// 回合结束buff
        /// </summary>
        /// <param name="effectCombineId"></param>
        public void AddBuffEffect(int effectCombineId, int effectAmount)
        {
            RoundEffectIdList.Add(new BattleEffectInfo(){EffectId =effectCombineId, Amount = effectAmount});
        } 
        /// <summary>
        ///     每轮结束的时候调用
        /// </summary>
        public void RoundStartClear()
        {
            RoundHurtCount = 0;
            RoundDieCount = 0;
            RoundDieList.Clear();
            RoundEntityHurtCount.Clear();
            RoundEffectIdList.Clear();
        }

        /// <summary>
        /// 每一帧开始调用,清除单帧数据
        /// </summary>
        public void ClearFrame()
        {
            FrameDieItemList.Clear();
            m_FrameEnergyList.Clear();
        }
    }
}
