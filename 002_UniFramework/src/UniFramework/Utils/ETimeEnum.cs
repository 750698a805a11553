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
    }

    public enum TimeUnit
    {
        Seconds,
        Minutes,
        Hours,
        Days,
    }
}
