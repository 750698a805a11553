/*
 * Forwards this object's CanvasScaler, fetched in Awake, to UIAdapterModule.DoCanvasAdapter in
 * Start, which sets its match mode and insets UIRoot.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Utils;

namespace UniFramework
{
    [RequireComponent(typeof(CanvasScaler))]
    public class CanvasAdapter : MonoBehaviour
    {
        CanvasScaler m_CanvasScaler;

        void Awake()
        {
            m_CanvasScaler = GetComponent<CanvasScaler>();
        }

        void Start()
        {
            SingleMonoInstance<UIAdapterModule>.Instance.DoCanvasAdapter(m_CanvasScaler);
        }
    }
}
