/*
 * Singleton base for components. Instance returns the stored component, else the first one found
 * in the scene, else adds one on a new GameObject named after T. Awake keeps the first instance,
 * marks root objects to survive scene loads, and destroys later duplicates.
 */
using UnityEngine;

namespace UniFramework.Utils
{
    public abstract class SingleMonoInstance<T> : MonoBehaviour where T : Component
    {
        private static T m_Instance = null;

        protected abstract void DoAwake();


        public static T Instance
        {
            get
            {
                if (m_Instance != null) return m_Instance;

                var instanceName = typeof(T).Name;
                // 在场景搜寻
                m_Instance = GameObject.FindFirstObjectByType<T>();

                if (m_Instance == null)
                {
                    var go = new GameObject(instanceName);
                    // AddComponent runs Awake at once, so the new component registers itself and
                    // runs DoAwake before this assignment stores the same object.
                    m_Instance = go.AddComponent<T>();
                    if (m_Instance.transform.parent == null) Object.DontDestroyOnLoad(m_Instance.gameObject);
                }
                return m_Instance;
            }
        }

        public void Awake()
        {
            if (m_Instance == null)
            {
                m_Instance = this as T;
                if (gameObject.transform.parent == null)
                    Object.DontDestroyOnLoad(gameObject);
            }
            else
            {
                // A duplicate destroys its own object and skips DoAwake.
                Object.Destroy(gameObject);
                return;
            }

            DoAwake();
        }
    }

}
