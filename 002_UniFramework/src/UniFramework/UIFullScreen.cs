/*
 * Sizes the RectTransform to the module's full UI total area once in Start, covering notches as
 * well as the safe area.
 */
using UnityEngine;
using UniFramework.Utils;

namespace UniFramework
{
    public class UIFullScreen : MonoBehaviour
    {
        RectTransform m_RectTrans;

        void Awake()
        {
            m_RectTrans = GetComponent<RectTransform>();
        }

        void Start()
        {
            UpdateSize();
        }

        void UpdateSize()
        {
            var uiTotalRect = SingleMonoInstance<UIAdapterModule>.Instance.uiTotalAreaRect;

            var sizeDeltaValue = uiTotalRect.size;
            // The sizeDelta is written only when it differs, so an already matching layout is left
            // untouched.
            if (m_RectTrans.sizeDelta != sizeDeltaValue)
            {
                m_RectTrans.sizeDelta = sizeDeltaValue;
            }
        }
    }
}
