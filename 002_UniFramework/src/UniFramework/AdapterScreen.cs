/*
 * Declares three enums of screen-adapter options: which dimension to match, which area to fit and
 * which edge to adapt. Each value shows in the Inspector under its InspectorName label.
 */
using UnityEngine;

namespace UniFramework
{
    #region 适配类型

    public enum AdapterMatchMode
    {
        [InspectorName("高度适配")] MATCH_HEIGHT,
        [InspectorName("宽度适配")] MATCH_WIDTH,
    }

    #endregion
    #region 适配区域

    public enum AdapterAreaMode
    {
        [InspectorName("安全区域")] SAFE_AREA,
        [InspectorName("UI区域")] UI_AREA,
        [InspectorName("UI阈值区域")] UI_THREAD_AREA,
    }

    #endregion
    #region 适配边缘

    public enum AdapterEdgeMode
    {
        [InspectorName("顶部")] TOP,
        [InspectorName("底部")] BOTTOM,
    }

    #endregion
}
