/*
 * Argument holders for moving blocks: down one line, down faster over several steps, or up by a
 * count. Each carries a completion callback.
 */
using System;

namespace BrickGame.Battle
{
    /// <summary>
    /// 各种方块移动所需要的类
    /// 
    /// </summary>
    public class MapEntityMoveDownOneLineData
    {
        public Action callBack;
        public bool skipCreateAni;
    }

    public class MapEntityMoveDownSpeedUpData
    {
        public Action callBack;
        
        public Action callBackStep;

        /// <summary>
        /// Moves one line unless set otherwise.
        /// </summary>
        public int moveDownCount = 1;
    }

    public class MapEntityMoveUpOneLineData
    {
        public int count;
        public Action callBack;
    }
}
