/*
 * Multiplies the scale captured in Awake once in Start by UIAdapterModule's GetUIAdapterScaleRate.
 */
using UnityEngine;

namespace UniFramework
{
    public class UIAdapterScaler : MonoBehaviour
    {
        Vector3 m_StartScale;

        public void Awake()
        {
            m_StartScale = transform.localScale;
        }

        void Start()
        {
            DoFix();
        }

        void DoFix()
        {
            float rate = UIAdapterModule.Instance.GetUIAdapterScaleRate();
            transform.localScale = m_StartScale * rate;
        }
    }
}
