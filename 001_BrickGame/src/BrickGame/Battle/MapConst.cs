/*
 * Gathers battle-map constants in one static class. It holds state names as strings and as an
 * enum, block and destroy categories, animation clip names, sort names and indices, and padding
 * read from config. It also holds one shared 2D physics material that is bouncy, has no friction
 * and is created on first use. Every MapStatusConst string equals its identifier, so it matches
 * the ToString of the same-named MapStatus member; Prepare is the only member without a string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    public static class MapConst
    {
        
        /// <summary>
        /// Values come from nameof, so renaming a constant also changes its string value.
        /// </summary>
        public class MapStatusConst
        {
            /// 初始状态
            public const string BattleStart = nameof(BattleStart);

            /// 战斗开始状态
            public const string RoundStart = nameof(RoundStart);

            /// 回合前效果状态
            public const string RoundStartBuff = nameof(RoundStartBuff);
            
            /// 等待发射状态
            public const string WaitForShot = nameof(WaitForShot);

            /// 小球运动状态
            public const string BallRunning = nameof(BallRunning);

            /// 小球加速状态
            public const string BallSpeedUp = nameof(BallSpeedUp);

            /// 回合结束状态
            public const string RoundEnd = nameof(RoundEnd);
            
            /// 回合后效果状态
            public const string RoundEndBuff = nameof(RoundEndBuff);

            /// 战斗结束状态
            public const string BattleFinish = nameof(BattleFinish);

            /// 战斗成功
            public const string BattleWin = nameof(BattleWin);

            /// 战斗失败
            public const string BattleFailed = nameof(BattleFailed);

            /// 战斗结束回复状态
            public const string BattleRecover = nameof(BattleRecover);
        }

        /// <summary>
        /// Values count from 0 in declaration order: Prepare is 0, RoundEndBuff 11 and
        /// RoundStartBuff 12. Inserting a member shifts every later value.
        /// </summary>
        public enum MapStatus
        {
            /// 初始状态
            Prepare,

            /// 战斗开始状态
            BattleStart,

            /// 回合开始状态
            RoundStart,

            /// 等待发射状态
            WaitForShot,

            /// 小球运动状态
            BallRunning,

            /// 小球加速状态
            BallSpeedUp,

            /// 回合结束状态
            RoundEnd,

            /// 战斗结束状态
            BattleFinish,

            /// 战斗成功
            BattleWin,

            /// 战斗失败
            BattleFailed,

            /// 战斗结束回复状态
            BattleRecover,
            
            /// 回合后效果状态
            RoundEndBuff,
            
            /// 回合前效果状态
            RoundStartBuff,
        }

        public enum BlockType
        {
            None,
            NormalBlock, // 方砖块
            SpecialBlock,// 异型砖块
            AssistBlock, // 辅助类
            DecorationBlock,//装饰砖块
            PassByBlock //传球类
        }

        /// <summary>
        /// Contains AssistBlock and PassByBlock only, and a HashSet makes Contains checks on it
        /// constant-time.
        /// </summary>
        public static readonly HashSet<BlockType> s_ReachBottomAutoEffectBlock = new()
        {
            BlockType.AssistBlock,
            BlockType.PassByBlock
        };

        /// <summary>
        /// CanDestroy is the default DestroyType in BlockInitData.
        /// </summary>
        public enum BlockDestroyType
        {
            None, 
            CanDestroy,// 能被销毁
            NotDestroyNormal,// 落地不销毁
            NotDestroyAlways,  // 常驻
            PassByTriggerNormal, // 传球触发正常效果
        }

        public static class BlockAnimName
        {
            /// <summary>
            ///     正常常驻
            /// </summary>
            public const string NormalIdle = "block_nor_idle";

            /// <summary>
            ///     无敌常驻
            /// </summary>
            public const string InvincibleIdle = "block_guard_idle";

            /// <summary>
            ///     正常受击
            /// </summary>
            public const string BeHitted = "block_behit";

            /// <summary>
            ///     无敌受击
            /// </summary>
            public const string InvincibilityBeHitted = "block_guard_behit";

            /// <summary>
            ///     开启特殊状态
            /// </summary>
            public const string SpecialStateIn = "ation_01";

            /// <summary>
            ///     关闭特殊状态
            /// </summary>
            public const string SpecialStateOut = "ation_02";
        }

        /// <summary>
        ///     战斗结果
        /// </summary>
        public enum BattleResult
        {
            /// <summary>
            /// Starts at 1, so Win is 2 and Failed is 3. A field left at its default of 0 matches
            /// no member, so BattleMapStateData sets NoFinish explicitly.
            /// </summary>
            NoFinish = 1,
            Win,
            Failed,
        }

        public enum AddEntityType
        {
            None,
            Normal,
            Recover,
            Preview,
        }

        public static class MapViewPadding
        {
            /// <summary>
            /// Each property calls DefaultConfigHelper on every read; nothing is cached.
            /// </summary>
            public static float Width => DefaultConfigHelper.GetMapViewPaddingWidth();
            public static float Top => DefaultConfigHelper.GetMapViewPaddingTop();
            public static float Bottom => DefaultConfigHelper.GetMapViewPaddingBottom();
        }

        /// <summary>
        /// Every value equals its identifier through nameof.
        /// </summary>
        public static class MapSortGroupName
        {
            public const string BackBG = nameof(BackBG);
            public const string Default = nameof(Default);
            public const string BG = nameof(BG);
            public const string BGEffect = nameof(BGEffect);
            public const string Block = nameof(Block);
            public const string BlockLayer2 = nameof(BlockLayer2);
            public const string Effect = nameof(Effect);
            public const string EffectAttack = nameof(EffectAttack);
            public const string Battle = nameof(Battle);
            public const string EffectBlock = nameof(EffectBlock);
        }

        public enum MapBGSortIndex
        {
            UnderBG, //底图
            AroundBG, //地图四周暗纹
            BGCell1, //地图网格背景1
            BGCell2, //地图网格背景2
            BGComboEffect, //时间背景
            Warning, //警戒线
        }

        public enum MapBattleSortIndex
        {
            Ball,//小球
            /// <summary>
            /// Explicit values put Ball at 0, Aim at 1000 and UI at 10000, leaving wide gaps
            /// between the three layers.
            /// </summary>
            Aim = 1000, //瞄准线
            UI = 10000, //UI上方的战斗Icon
        }

        public enum ItemColliderState
        {
            IDLE
        }

        public enum EnergyBlockType
        {
            POWER_BRICK_ID_BLUE = 66,
            POWER_BRICK_ID_RED = 67,
        }

        public class BlockIgnoreProperty
        {
            public const string ignore_allcleaer = nameof(ignore_allcleaer);
            public const string ignore_warning = nameof(ignore_warning);
        }

        public const float CameraMinMapWidth = 5f;
        //墙体厚度
        public const float WallColliderThickness = 5f;
        public const int ASSIST_BLOCK = 0;
        public const float WIN_DESTROY_SPLIT_TIME = 0.1f; // 胜利 方块消除时的时间差


        /// <summary>
        /// Created once and held in a static field, so every caller shares one material.
        /// </summary>
        private static PhysicsMaterial2D m_MapPhysicsMaterial2D;
        public static PhysicsMaterial2D MapPhysicsMaterial2D
        {
            get
            {
                // Unity's overloaded == also treats a destroyed material as null, so a destroyed
                // one is rebuilt on the next read.
                if (m_MapPhysicsMaterial2D==null)
                {
                    // Bounciness 1 and friction 0 make contacts with this material rebound without
                    // losing speed to bounce damping or friction.
                    m_MapPhysicsMaterial2D = new PhysicsMaterial2D("MapPhysicsMaterial2D")
                    {
                        bounciness = 1f,
                        friction = 0f
                    };
                }
                return m_MapPhysicsMaterial2D;
            }
        }
    }
}
