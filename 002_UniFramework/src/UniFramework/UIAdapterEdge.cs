/*
 * Stretches a strip along a notch edge. The pivot moves to the edge that stays in place, so the
 * strip grows toward the notch. Its height is the design height plus the module's notch strip
 * height, and its width comes from the safe or design UI area. All of this runs once in Start.
 */
using UnityEngine;

namespace UniFramework
{
    [RequireComponent(typeof(RectTransform))]
    public class UIAdapterEdge : MonoBehaviour
    {
        RectTransform m_RectTransform;
        public float startSize;
        public AdapterEdgeMode edgeMode;
        public AdapterAreaMode areaMode;

        void Awake()
        {
            m_RectTransform = GetComponent<RectTransform>();
            // The authored height is kept so the notch height is added on top of it, not instead
            // of it.
            startSize = m_RectTransform.sizeDelta.y;
        }

        void Start()
        {
            UpdatePivot();
            UpdateSize();
        }

        public void UpdatePivot()
        {
            Vector2 newPivot = m_RectTransform.pivot;
            // A TOP strip pins its bottom edge (pivot y 0), so extra height grows upward into the
            // top notch; BOTTOM pins its top edge and grows downward.
            if (edgeMode == AdapterEdgeMode.TOP)
            {
                newPivot = new Vector2(m_RectTransform.pivot.x, 0);
            }
            else if (edgeMode == AdapterEdgeMode.BOTTOM)
            {
                newPivot = new Vector2(m_RectTransform.pivot.x, 1);
            }

            // ChangePivot offsets localPosition so the rect does not visibly move when its pivot
            // changes.
            UIAdapterUtils.ChangePivot(m_RectTransform, newPivot);
        }

        void UpdateSize()
        {
            float width = 0;
            float height = 0;
            if (edgeMode == AdapterEdgeMode.TOP)
            {
                height = UniFramework.Utils.SingleMonoInstance<UIAdapterModule>.Instance.notchTopRect.height;
            }
            else if (edgeMode == AdapterEdgeMode.BOTTOM)
            {
                height = UniFramework.Utils.SingleMonoInstance<UIAdapterModule>.Instance.notchBottomAreaRect.height;
            }

            if (areaMode == AdapterAreaMode.SAFE_AREA)
            {
                width = UniFramework.Utils.SingleMonoInstance<UIAdapterModule>.Instance.uiSafeAreaRect.width;
            }
            else if (areaMode == AdapterAreaMode.UI_AREA)
            {
                width = UniFramework.Utils.SingleMonoInstance<UIAdapterModule>.Instance.uiAreaRect.width;
            }

            // If edgeMode is neither TOP nor BOTTOM, the height stays 0 and only startSize is
            // used.
            m_RectTransform.sizeDelta = new Vector2(width, startSize + height);
        }
    }
}
