/*
 * Config row for selecting targets: a target type plus block type, area and priority arrays and a
 * blacklist.
 */
namespace BrickGame
{
    public class TargetSystemConfig
    {
        public int id;
        /// <summary>
        /// 类型
        /// </summary>
        public int Target_Type;

        public int[] Target_Block_Type;
        
        public int[] Target_Area;
        
        public int[] Target_Block_Priority;

        /// <summary>
        /// 黑名单ID数组，于黑名单ID中随机挑选一个进行移除
        /// </summary>
        public int[] Block_Blacklist;
    }
}
