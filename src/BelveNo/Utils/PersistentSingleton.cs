using UnityEngine;

namespace BelveNo.Utils
{
    /// <summary>
    /// Singleton kept across scene loads. Instance finds the live one or creates a GameObject
    /// holding it; the first one awoken is kept and later copies are destroyed.
    /// </summary>
    public class PersistentSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        #region Variables

        private static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<T>();
                }

                if (s_Instance == null)
                {
                    // AddComponent runs Awake at once, which registers and keeps the new one.
                    s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }

                return s_Instance;
            }
        }

        #endregion

        #region MonoBehaviour Methods

        protected virtual void Awake()
        {
            if (s_Instance == null || ReferenceEquals(s_Instance, this))
            {
                s_Instance = this as T;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(s_Instance, this))
            {
                s_Instance = null;
            }
        }

        #endregion
    }
}
