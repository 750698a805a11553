using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace UniFramework.Utils
{
    /// <summary>
    /// The same unit has different int values in the two enums: PeTimeEnum.SECOND is 1, while
    /// TimeUnit.Seconds is 0.
    /// </summary>
    public enum PeTimeEnum
    {
        MILLISECOND,
        SECOND,
        MINUTE,
        HOUR,
        DAY,
        /// <summary>
        /// The delay is given in milliseconds (PurchaseTaskMgr's polls).
        /// </summary>
        RIGHT_NOW,
    }

    public enum TimeUnit
    {
        Seconds,
        Minutes,
        Hours,
        Days,
    }
}
