// Stand-in for Unity's Component, Behaviour and MonoBehaviour, written for this project from Unity's documented behaviour; not the real library.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        #region Engine state

        internal GameObject _GameObject;
        internal bool _Awoken;
        internal bool _Started;
        internal bool _EnableCalled;

        #endregion

        #region Accessors

        public GameObject gameObject => _GameObject;

        public Transform transform => _GameObject._Transform;

        public override string name
        {
            get => _GameObject.name;
            set => _GameObject.name = value;
        }

        public bool CompareTag(string pTag) => _GameObject.CompareTag(pTag);

        #endregion

        #region Components

        public T GetComponent<T>() => _GameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T pComponent) => _GameObject.TryGetComponent(out pComponent);

        public T[] GetComponents<T>() => _GameObject.GetComponents<T>();

        public T GetComponentInParent<T>(bool pIncludeInactive = false) => _GameObject.GetComponentInParent<T>(pIncludeInactive);

        public T[] GetComponentsInChildren<T>(bool pIncludeInactive = false) => _GameObject.GetComponentsInChildren<T>(pIncludeInactive);

        #endregion
    }

    /// <summary>A component that can be enabled; disabled behaviours get no Start, Update or FixedUpdate.</summary>
    public class Behaviour : Component
    {
        internal bool _Enabled = true;

        /// <summary>Changing it on an awoken, active object runs OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get => _Enabled;
            set
            {
                if (_Enabled == value) return;
                _Enabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    /// <summary>Base of game scripts: lifecycle methods by name, coroutines and Invoke.</summary>
    public class MonoBehaviour : Behaviour
    {
        #region Coroutines

        /// <summary>Runs the routine up to its first yield. On an inactive object it logs an error and returns null.</summary>
        public Coroutine StartCoroutine(IEnumerator pRoutine)
        {
            if (!Engine.IsRunnable(_GameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Scheduler.Start(this, pRoutine);
        }

        public void StopCoroutine(Coroutine pRoutine)
        {
            if (pRoutine != null) Scheduler.Stop(pRoutine);
        }

        public void StopAllCoroutines() => Scheduler.StopAll(this);

        #endregion

        #region Invoke

        /// <summary>Calls the method of that name (any access, no parameters) after pTime seconds of scaled time.</summary>
        public void Invoke(string pMethodName, float pTime) => Scheduler.Invoke(this, pMethodName, pTime);

        public bool IsInvoking(string pMethodName) => Scheduler.IsInvoking(this, pMethodName);

        public void CancelInvoke() => Scheduler.CancelInvoke(this, null);

        #endregion

        public static void print(object pMessage) => Debug.Log(pMessage);
    }
}
