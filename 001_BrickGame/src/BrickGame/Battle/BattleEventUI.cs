/*
 * Holds the runtime event id raised when the recover window's continue button is clicked.
 */
using UniFramework;

namespace BrickGame.Battle
{
    public class BattleEventUI
    {
        /// <summary>
        /// 复活继续按钮点击
        /// </summary>
        public static readonly int ON_RECOVER_CONTINUE_CLICK = RuntimeId.ToRuntimeId("ON_RECOVER_CONTINUE_CLICK");

    }
}
