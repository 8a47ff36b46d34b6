// Stand-in for Unity's GameObject, written for this project from Unity's documented behaviour; not the real library.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A scene object: a Transform plus components. New objects belong to the scene being built
    /// (or the active scene).
    /// </summary>
    public sealed class GameObject : Object
    {
        #region Fields

        internal readonly List<Component> _Components = new List<Component>();
        internal Transform _Transform;
        internal bool _ActiveSelf = true;
        internal bool _IsPrefab;
        internal bool _Kept;
        private string _Name;

        public int layer;
        public string tag = "Untagged";

        #endregion

        #region Construction

        public GameObject(string pName)
        {
            _Name = pName;
            _Transform = new Transform();
            Engine.Attach(this, _Transform);
            Engine.Register(this);
        }

        #endregion

        #region State

        public override string name
        {
            get => _Name;
            set => _Name = value;
        }

        public Transform transform => _Transform;

        public GameObject gameObject => this;

        public bool activeSelf => _ActiveSelf;

        public bool activeInHierarchy => _ActiveSelf && (_Transform._Parent is null || _Transform._Parent.gameObject.activeInHierarchy);

        /// <summary>Activates or deactivates the object; children follow. Runs Awake/OnEnable or OnDisable (and stops coroutines).</summary>
        public void SetActive(bool pValue)
        {
            if (_ActiveSelf == pValue || _Destroyed) return;
            bool lWasActive = activeInHierarchy;
            _ActiveSelf = pValue;
            Engine.HierarchyActivityChanged(this, lWasActive);
        }

        public bool CompareTag(string pTag) => tag == pTag;

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component; outside a scene build, an active object awakes it at once.</summary>
        public Component AddComponent(Type pType)
        {
            if (pType == typeof(Transform)) return _Transform;
            Component lComponent = (Component)Activator.CreateInstance(pType, true);
            Serializer.FillEmpty(lComponent);
            if (lComponent is Transform lNewTransform)
            {
                _Transform.ReplaceBy(lNewTransform);
                Engine.Replace(_Transform, lNewTransform);
                _Transform = lNewTransform;
                return lNewTransform;
            }
            Engine.Attach(this, lComponent);
            Engine.ComponentAdded(lComponent);
            return lComponent;
        }

        public T GetComponent<T>()
        {
            foreach (Component lComponent in _Components)
            {
                if (lComponent is T lFound) return lFound;
            }
            return default;
        }

        public bool TryGetComponent<T>(out T pComponent)
        {
            pComponent = GetComponent<T>();
            return pComponent != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> lFound = new List<T>();
            foreach (Component lComponent in _Components)
            {
                if (lComponent is T lT) lFound.Add(lT);
            }
            return lFound.ToArray();
        }

        /// <summary>This object, then its ancestors; inactive objects are skipped unless pIncludeInactive.</summary>
        public T GetComponentInParent<T>(bool pIncludeInactive = false)
        {
            for (Transform lTransform = _Transform; lTransform is not null; lTransform = lTransform._Parent)
            {
                if (!pIncludeInactive && !lTransform.gameObject.activeInHierarchy) continue;
                T lFound = lTransform.gameObject.GetComponent<T>();
                if (lFound != null) return lFound;
            }
            return default;
        }

        /// <summary>This object and its descendants, depth first; inactive objects are skipped unless pIncludeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool pIncludeInactive = false)
        {
            List<T> lFound = new List<T>();
            CollectInChildren(_Transform, pIncludeInactive, lFound);
            return lFound.ToArray();
        }

        private static void CollectInChildren<T>(Transform pTransform, bool pIncludeInactive, List<T> pFound)
        {
            if (!pIncludeInactive && !pTransform.gameObject.activeInHierarchy) return;
            pFound.AddRange(pTransform.gameObject.GetComponents<T>());
            foreach (Transform lChild in pTransform._Children)
            {
                CollectInChildren(lChild, pIncludeInactive, pFound);
            }
        }

        #endregion

        #region Find

        /// <summary>The first active scene object with this name, or null.</summary>
        public static GameObject Find(string pName)
        {
            foreach (GameObject lObject in Engine.SceneObjects)
            {
                if (lObject.name == pName && lObject.activeInHierarchy) return lObject;
            }
            return null;
        }

        #endregion
    }
}
