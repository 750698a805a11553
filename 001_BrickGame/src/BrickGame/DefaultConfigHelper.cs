/*
 * Reads typed values from rows of the default config table. The generic getters fetch the
 * DefaultConfigAccessor from ConfigMgr, look a row up by id, and return its value_int,
 * value_float, value_string, value_stringArray or value_numArray field. The named getters pass
 * fixed row ids to these. DefaultConfigAccessor is not IAbsolute, so it must already have been
 * registered by ConfigMgr.Init, or the accessor comes back null. No check is made on the row
 * GetConfig returns before its field is read.
 */
using System.Collections.Generic;
using Excel2Json;

namespace BrickGame
{
    /// <summary>
    /// 默认Config帮助类
    /// </summary>
    public static class DefaultConfigHelper
    {
        /// <summary>
        /// The accessor is looked up through ConfigMgr on every call; this class keeps no state.
        /// </summary>
        public static int GetConfigInt(int id)
        {
            return ConfigMgr.GetConfigAccessor<DefaultConfigAccessor>().GetConfig(id).value_int;
        }
        
        public static float GetConfigFloat(int id)
        {
            return ConfigMgr.GetConfigAccessor<DefaultConfigAccessor>().GetConfig(id).value_float;
        }
        
        public static string GetConfigString(int id)
        {
            // A zero or negative id returns an empty string without reaching the accessor.
            // Positive ids go through GetConfig unchecked.
            if (id <= 0)
            {
                return "";
            }
            return ConfigMgr.GetConfigAccessor<DefaultConfigAccessor>().GetConfig(id).value_string;
        }
        
        public static List<string> GetConfigStringArray(int id)
        {
            return ConfigMgr.GetConfigAccessor<DefaultConfigAccessor>().GetConfig(id).value_stringArray;
        }
        /// <summary>
        /// Values come from value_numArray as floats, so integer-like entries such as ids must be
        /// cast by the caller.
        /// </summary>
        public static List<float> GetConfigNumArray(int id)
        {
            return ConfigMgr.GetConfigAccessor<DefaultConfigAccessor>().GetConfig(id).value_numArray;
        }
        
        /// <summary>
        /// 小球尺寸
        /// </summary>
        public static float GetBallSize()
        {
            return GetConfigFloat(2);
        }
        
        /// <summary>
        /// 死亡循环动画扇形每次偏移角度
        /// </summary>
        public static float GetDeathCycleOffsetDegree()
        {
            return GetConfigFloat(8);
        }
        /// <summary>
        /// 瞄准角度限制
        /// </summary>
        public static float GetAimAngleLimit()
        {
            return GetConfigFloat(14);
        }
        /// <summary>
        /// 子弹回退时间
        /// </summary>
        public static float GetBallBackTime()
        {
            return GetConfigFloat(15);
        }
        /// <summary>
        /// 死亡循环扇形角度
        /// </summary>
        public static float GetDeathCycleDegree()
        {
            return GetConfigFloat(16);
        }
        /// <summary>
        /// 死亡循环次数
        /// </summary>
        public static int GetDeathCycleCount()
        {
            return GetConfigInt(17);
        }
        /// <summary>
        /// 胜利后等待时间
        /// </summary>
        public static float GetWinWaitTime()
        {
            return GetConfigFloat(18);
        }
        /// <summary>
        /// 地图格子下降到目标位置的时间
        /// </summary>
        public static float GetMapEntityMoveTime()
        {
            return GetConfigFloat(19);
        }
        /// <summary>
        /// -可视范围宽度
        /// </summary>
        public static float GetMapViewPaddingWidth()
        {
            return GetConfigFloat(21);
        }
        /// <summary>
        /// 视图显示顶部高度
        /// </summary>
        public static float GetMapViewPaddingTop()
        {
            return GetConfigFloat(22);
        }
        /// <summary>
        /// 视图显示底部高度
        /// </summary>
        public static float GetMapViewPaddingBottom()
        {
            return GetConfigFloat(23);
        }
        /// <summary>
        /// 击飞音效
        /// </summary>
        public static string GetCameraVibratePath()
        {
            return GetConfigString(27);
        }
        /// <summary>
        /// 地图格子下降次数，间隔触发加速下降
        /// </summary>
        public static int GetMapEntitySpeedUpMoveDownCount()
        {
            return GetConfigInt(31);
        }
        /// <summary>
        /// 普通格子
        /// </summary>
        public static string GetBattleTargetNormalBlockIconName()
        {
            return GetConfigString(35);
        }
        /// <summary>
        /// 地图格子向上漂浮动画执行次数
        /// </summary>
        public static int GetMapEntityMoveUpCount()
        {
            return GetConfigInt(36);
        }
        /// <summary>
        /// 各章节血量系数
        /// </summary>
        public static List<float> GetHpMultiplyList()
        {
            return GetConfigNumArray(38);
        }
        /// <summary>
        /// 非英雄地块血量系数id
        /// </summary>
        public static List<float> GetNoHpMultiplyEntityIdList()
        {
            // The ids come back as floats; callers compare or convert them themselves.
            return GetConfigNumArray(63);
        }
        /// <summary>
        /// 地图格子向上漂浮动画执行时间
        /// </summary>
        public static float GetMapEntityMoveUpTime()
        {
            return GetConfigFloat(69);
        }
        /// <summary>
        /// 背景映射
        /// </summary>
        public static List<float> GetBgmConfig()
        {
            return GetConfigNumArray(92);
        }
        /// <summary>
        /// 默认奖励
        /// </summary>
        public static int GetDefaultRewardId()
        {
            return GetConfigInt(43);
        }
        /// <summary>
        /// 气泡锚点动画图标点阵图url
        /// </summary>
        public static int GetBgCellsUrlId()
        {
            return GetConfigInt(52);
        }
        /// <summary>
        /// 解锁极光通行证id
        /// </summary>
        public static int GetUnlockPassId()
        {
            return GetConfigInt(53);
        }
        /// <summary>
        /// 地块消除掉落地块
        /// </summary>
        public static int GetMapBlockClearDropId()
        {
            return 0;
        }

        /// <summary>
        /// 当前回退次数的消费商店id
        /// </summary>
        public static int GetCurrRecoverCostShopId(int recoverCount)
        {
            // The list is indexed by recover count, and its last entry is reused once the count
            // reaches the end.
            var costShopIdList = GetConfigNumArray(59);
            // For a list [a, b, c], Count - 1 is 2: recoverCount 0 gives a, 1 gives b, and 2 or
            // more gives c through [^1]. An empty list makes [^1] throw, and a negative count
            // throws from the direct index. Each float is truncated to int.
            return (int)(recoverCount >= costShopIdList.Count - 1 ? costShopIdList[^1] : costShopIdList[recoverCount]);
        }
    }
}
