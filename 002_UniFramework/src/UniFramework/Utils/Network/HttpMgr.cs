/*
 * A lazily created, scene-persistent MonoBehaviour singleton whose only role here is to host
 * coroutines for code that is not a component, such as the static HTTP helpers.
 */
using UnityEngine;

namespace UniFramework.Utils.Network
{
    public class HttpMgr : MonoBehaviour
    {
        //实例
        private static HttpMgr m_Instance;

        /// <summary>
        /// 公开的该类实例
        /// </summary>
        public static HttpMgr instance
        {
            get
            {
                // Unity's overloaded comparison treats a destroyed instance as null, so in that
                // case a new host object is built.
                if (m_Instance != null) return m_Instance;

                GameObject go = new GameObject("HttpMgr");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<HttpMgr>();
                return m_Instance;
            }
        }

    }
}
