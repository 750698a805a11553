/*
 * Lazily created plain singleton base. The first Instance access constructs T and calls OnInit
 * once, and IsValid checks without creating. Release runs OnRelease, then clears the instance so
 * the next access builds a new one.
 */
namespace UniFramework.Utils
{
    public abstract class SingleInstance<T> where T : SingleInstance<T>, new()
    {
        private static T m_Instance = null;


        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new T();
                    m_Instance.OnInit();
                    return m_Instance;
                }
                return m_Instance;
            }
        }

        public static bool IsValid { get { return m_Instance != null; } }


        protected SingleInstance()
        {

        }

        protected virtual void OnInit()
        {

        }

        public virtual void Release()
        {
            OnRelease();

            if (m_Instance != null)
            {
                m_Instance = null;
            }
        }

        protected virtual void OnRelease()
        {

        }

    }
}
