namespace BrickGame.Battle.EffectPipeline
{
    public class EffectConst
    {
        /// <summary>
        /// Stored numeric values are used as config ids, so existing numbers must not change.
        /// </summary>
        public enum EffectTriggerType
        {
            BlockSelfDeath = 1, //砖块自身死亡
            RoundEnd = 2, //回合结束
            RoundStart = 3, //回合开始
            RoundStartBeforeNewBlock = 4, //回合开始 生成砖块之前
            BlockSelfHurt = 5, //砖块自身受击
            UpperBlockDeath = 6, //砖块上方砖块死亡
            RoundStartBuffComplete = 7, //回合开始Buff完成
            BlockSelfTrigger = 8, //砖块触发回调
            RoundEndBuff = 9, //回合结束触发Buff
            RoundStartBuff = 10, //回合开始触发Buff
            RunningOrSpeedUp = 11 //奔跑状态或加速状态
        }

        /// <summary>
        /// Ids below 100 pick empty spaces, 101 to 115 pick blocks, and 1001 and up are selection
        /// tools.
        /// </summary>
        public enum EffectTargetType
        {
            //生成空白砖块相关
            RandomSpace = 1, //随机空白砖块
            SelfSpace = 2, //自身的空白位置
            FrontBlankSpace = 3, //自身的前面空白位置
            WinBlockMaxNearSpace = 4, //通关砖块周围的一圈 找一个最多数量的空白位置

            
            //特殊物件位置相关
            MaxBInRowSpace = 5, //获取拥有特殊道具最多的行
            MaxBInColumnSpace = 6, //获取拥有特殊道具最多的列
            RandomBlock = 101, //在障碍物砖块（block表中）中随机 damage_weight影响抽取
            SelfBlock = 102, //自身
            BlockAroundBlock = 103, //周围的障碍物砖块
            BlockHorizontalBlock = 104, //同行的障碍物砖块
            BlockVerticalBlock = 105, //同列的障碍物砖块
            LowHealthBlock = 106, //剩余血量组 的砖块 
            PriorityBlock = 107, //有击碎优先级的砖块 只能是障碍物砖块 不能选择空白砖块
            MaxRowBlock = 108, //数量最多的一行
            MaxColumnBlock = 109, //数量最多的一列
            RectangleRangeBlock = 110, //矩形范围
            CrossRangeBlock = 111, //十字范围
            MaxMatrixBlock = 112, //目标数量最多的矩阵
            FullMapBlock = 113, //全地图障碍
            SpecialBlock = 114, //拥有特殊道具的砖块
            UpBlock = 115, //该位置上面一排的砖块
            //以下是选择砖块范围的工具砖块
            SelectSingleBlockTool = 1001, //选取命中单个砖块的工具
            HorizontalSelectBlockTool = 1002, //选择横向一排砖块的工具
            VerticalSelectBlockTool = 1003, //选择纵向一排砖块的工具
            GridSelectBlockTool = 1004, //选择范围内的砖块
            GridExpandSelectBlockTool = 1005 //选择范围内的砖块 增强技能里的参数
        }

        /// <summary>
        /// Tells callers whether a target rule returns blocks, spaces, or both.
        /// </summary>
        public enum EffectTargetReturnType
        {
            All = 1,
            Block = 2,
            Space = 3,
        }

        public enum EffectTriggerConditionType
        {
            BlockDeathNumId = 1, //砖块死亡数量条件
            PowerNumId = 2, //能量值条件
            ComboCount = 3, //Combo队伍拥有砖块数量条件 
            ComboGroup = 4, //Combo队伍拥有组的数量条件 
            ComboStep = 5, //Step条件 
            TriggerBlockEffect = 6, //触发指定砖块技能 
            BlockBeHitCount = 7, //击碎次数 
            BallHurtCount = 8 //玩家攻击次数 
        }
    }
}
