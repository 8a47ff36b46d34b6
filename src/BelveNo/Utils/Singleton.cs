using UnityEngine;

namespace BelveNo.Utils
{
    /// <summary>
    /// Scene singleton: Instance is the component set in Awake, else the first active one found in
    /// the scene. It is never created, so Instance is null in a scene that has none.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        #region Variables

        private static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    // Assigning the lookup also drops a destroyed reference, so a scene without
                    // one gives a real null.
                    s_Instance = FindObjectOfType<T>();
                }

                return s_Instance;
            }
        }

        #endregion

        #region MonoBehaviour Methods

        /// <summary>
        /// A later Awake replaces an earlier instance.
        /// </summary>
        protected virtual void Awake()
        {
            s_Instance = this as T;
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
