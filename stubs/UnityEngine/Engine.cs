// Stand-in for the Unity player loop, written for this project from Unity's documented behaviour; not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: scene builders, the frame loop, prefabs and the layer table.
    /// Also holds the object registry and the lifecycle calls the rest of the stand-in uses.
    /// </summary>
    public static class Engine
    {
        #region Fields

        private const double EPSILON = 1e-6;

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Component> s_Components = new List<Component>();
        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static readonly List<(Object Target, double Until)> s_Destroys = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Objects created by the running scene builder; null when no builder runs.</summary>
        private static List<GameObject> s_Built;
        private static string s_PendingScene;
        private static double s_FixedAccumulator;
        internal static string s_ActiveScene = "";
        internal static bool s_BeforeEndOfFrame;

        public static int FrameCount { get; private set; }

        #endregion

        #region Host API

        /// <summary>Registers the builder that creates the scene's GameObjects.</summary>
        public static void RegisterScene(string pName, Action pBuilder) => s_Scenes[pName] = pBuilder;

        /// <summary>Runs frames: Starts, FixedUpdates, Updates, coroutines, end of frame, Invokes, Destroys, scene load, input reset.</summary>
        public static void Step(int pFrames = 1)
        {
            for (int i = 0; i < pFrames; i++)
            {
                RunFrame();
            }
        }

        /// <summary>
        /// Loads a scene at once: destroys every object not kept, runs the builder, then the Awake and
        /// OnEnable of each component of the new active objects in creation order.
        /// </summary>
        public static void LoadSceneNow(string pName)
        {
            if (!s_Scenes.TryGetValue(pName, out Action lBuilder))
            {
                Debug.LogError("Scene '" + pName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject lObject in s_Objects.ToArray())
            {
                if (!lObject._Destroyed && lObject._Transform._Parent is null && !lObject._Kept) DestroyObject(lObject);
            }
            s_ActiveScene = pName;
            List<GameObject> lBuilt = new List<GameObject>();
            s_Built = lBuilt;
            try
            {
                lBuilder();
            }
            finally
            {
                s_Built = null;
            }
            List<Component> lComponents = lBuilt.Where(o => !o._IsPrefab).SelectMany(o => o._Components.ToArray()).OrderBy(c => c._Id).ToList();
            foreach (Component lComponent in lComponents)
            {
                // Each component's OnEnable follows its own Awake, as in Unity.
                if (!lComponent._Awoken && Object.IsAlive(lComponent) && IsRunnable(lComponent._GameObject))
                {
                    lComponent._Awoken = true;
                    Call(lComponent, "Awake");
                }
                if (lComponent._Awoken && !lComponent._EnableCalled && IsEnabled(lComponent) && Object.IsAlive(lComponent) && IsRunnable(lComponent._GameObject))
                {
                    lComponent._EnableCalled = true;
                    Call(lComponent, "OnEnable");
                }
            }
        }

        /// <summary>Marks the object and its children as an asset: never awoken, updated or found.</summary>
        public static void MakePrefab(GameObject pObject)
        {
            pObject._IsPrefab = true;
            foreach (Transform lChild in pObject._Transform._Children) MakePrefab(lChild.gameObject);
        }

        /// <summary>Names a layer, as the project settings would (read by LayerMask.NameToLayer).</summary>
        public static void SetLayerName(int pLayer, string pName) => LayerMask.s_Names[pLayer] = pName;

        /// <summary>Live, non-prefab objects in creation order (a snapshot).</summary>
        public static IEnumerable<GameObject> SceneObjects => s_Objects.Where(o => !o._Destroyed && !o._IsPrefab).ToList();

        /// <summary>For tests: destroys everything (kept objects too) and resets time, input, random, layers, the scene registry and FMOD's recorded state.</summary>
        public static void Reset()
        {
            // OnDestroy may create objects (a singleton found missing), so this takes a few passes.
            for (int i = 0; i < 3 && s_Objects.Count > 0; i++)
            {
                foreach (GameObject lObject in s_Objects.ToArray())
                {
                    if (!lObject._Destroyed && lObject._Transform._Parent is null) DestroyObject(lObject);
                }
            }
            s_Objects.Clear();
            s_Components.Clear();
            s_Destroys.Clear();
            s_Scenes.Clear();
            Scheduler.Reset();
            s_Built = null;
            s_PendingScene = null;
            s_ActiveScene = "";
            s_FixedAccumulator = 0;
            s_BeforeEndOfFrame = false;
            FrameCount = 0;
            Time.Reset();
            Input.Reset();
            Random.Reset();
            LayerMask.ResetNames();
            FMODUnity.RuntimeManager.Clear();
        }

        #endregion

        #region Frame

        private static void RunFrame()
        {
            FrameCount++;
            Time.BeginFrame();
            s_BeforeEndOfFrame = true;
            foreach (Component lComponent in s_Components.ToArray())
            {
                if (!lComponent._Started && lComponent._Awoken && IsUpdatable(lComponent))
                {
                    lComponent._Started = true;
                    Call(lComponent, "Start");
                }
            }
            s_FixedAccumulator += Time.FRAME * Time.s_FrameScale;
            while (s_FixedAccumulator + EPSILON >= Time.fixedDeltaTime)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_InFixed = true;
                try
                {
                    Broadcast("FixedUpdate");
                }
                finally
                {
                    Time.s_InFixed = false;
                }
            }
            Broadcast("Update");
            Scheduler.RunFrame();
            s_BeforeEndOfFrame = false;
            Scheduler.RunEndOfFrame();
            Scheduler.RunInvokes();
            foreach (var lDestroy in s_Destroys.ToArray())
            {
                if (Time.s_Time + EPSILON >= lDestroy.Until && s_Destroys.Remove(lDestroy)) DestroyNow(lDestroy.Target);
            }
            if (s_PendingScene != null)
            {
                string lScene = s_PendingScene;
                s_PendingScene = null;
                LoadSceneNow(lScene);
            }
            Input.EndFrame();
        }

        private static void Broadcast(string pMethod)
        {
            foreach (Component lComponent in s_Components.ToArray())
            {
                if (lComponent._Started && FindMethod(lComponent.GetType(), pMethod) != null && IsUpdatable(lComponent)) Call(lComponent, pMethod);
            }
        }

        internal static void RequestLoad(string pName) => s_PendingScene = pName;

        #endregion

        #region Registry

        internal static bool IsRunnable(GameObject pObject) => Object.IsAlive(pObject) && !pObject._IsPrefab && pObject.activeInHierarchy;

        private static bool IsEnabled(Component pComponent) => pComponent is not Behaviour lBehaviour || lBehaviour._Enabled;

        private static bool IsUpdatable(Component pComponent) => !pComponent._Destroyed && IsEnabled(pComponent) && IsRunnable(pComponent._GameObject);

        internal static void Register(GameObject pObject)
        {
            s_Objects.Add(pObject);
            s_Built?.Add(pObject);
        }

        internal static void Attach(GameObject pObject, Component pComponent)
        {
            pComponent._GameObject = pObject;
            pObject._Components.Add(pComponent);
            s_Components.Add(pComponent);
        }

        /// <summary>Puts pNew in pOld's place (a RectTransform replacing the Transform).</summary>
        internal static void Replace(Component pOld, Component pNew)
        {
            pNew._GameObject = pOld._GameObject;
            List<Component> lOwn = pOld._GameObject._Components;
            lOwn[lOwn.IndexOf(pOld)] = pNew;
            int lIndex = s_Components.IndexOf(pOld);
            if (lIndex >= 0) s_Components[lIndex] = pNew;
            pOld._Destroyed = true;
        }

        /// <summary>Components of T on live, non-prefab, active objects, in creation order.</summary>
        internal static List<T> FindAll<T>() where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return s_Objects.Where(IsRunnable).Cast<T>().ToList();
            return s_Components.Where(c => c is T && !c._Destroyed && IsRunnable(c._GameObject)).Cast<T>().ToList();
        }

        #endregion

        #region Lifecycle

        /// <summary>A component was added outside a scene build: an active object awakes and enables it at once.</summary>
        internal static void ComponentAdded(Component pComponent)
        {
            if (s_Built != null || !IsRunnable(pComponent._GameObject)) return;
            pComponent._Awoken = true;
            Call(pComponent, "Awake");
            if (IsEnabled(pComponent) && !pComponent._EnableCalled && IsUpdatable(pComponent))
            {
                pComponent._EnableCalled = true;
                Call(pComponent, "OnEnable");
            }
        }

        /// <summary>Called after activeSelf or the parent changed: runs Awake/OnEnable or OnDisable down the hierarchy.</summary>
        internal static void HierarchyActivityChanged(GameObject pObject, bool pWasActive)
        {
            bool lIsActive = pObject.activeInHierarchy;
            if (lIsActive == pWasActive || s_Built != null || pObject._IsPrefab) return;
            if (lIsActive) Activate(pObject);
            else Deactivate(pObject);
        }

        private static void Activate(GameObject pObject)
        {
            foreach (Component lComponent in pObject._Components.ToArray())
            {
                if (lComponent._Destroyed) continue;
                if (!lComponent._Awoken)
                {
                    lComponent._Awoken = true;
                    Call(lComponent, "Awake");
                }
                if (!IsRunnable(pObject)) return;
                if (!lComponent._EnableCalled && IsUpdatable(lComponent))
                {
                    lComponent._EnableCalled = true;
                    Call(lComponent, "OnEnable");
                }
            }
            foreach (Transform lChild in pObject._Transform._Children.ToArray())
            {
                if (IsRunnable(lChild.gameObject)) Activate(lChild.gameObject);
            }
        }

        private static void Deactivate(GameObject pObject)
        {
            foreach (Component lComponent in pObject._Components.ToArray())
            {
                Disable(lComponent);
            }
            foreach (Transform lChild in pObject._Transform._Children.ToArray())
            {
                Deactivate(lChild.gameObject);
            }
        }

        /// <summary>OnDisable if OnEnable ran; a MonoBehaviour's coroutines stop.</summary>
        private static void Disable(Component pComponent)
        {
            if (pComponent._EnableCalled)
            {
                pComponent._EnableCalled = false;
                Call(pComponent, "OnDisable");
            }
            if (pComponent is MonoBehaviour lBehaviour) Scheduler.StopAll(lBehaviour);
        }

        internal static void EnabledChanged(Behaviour pBehaviour)
        {
            if (!pBehaviour._Awoken || pBehaviour._Destroyed || !IsRunnable(pBehaviour._GameObject)) return;
            if (pBehaviour._Enabled && !pBehaviour._EnableCalled)
            {
                pBehaviour._EnableCalled = true;
                Call(pBehaviour, "OnEnable");
            }
            else if (!pBehaviour._Enabled && pBehaviour._EnableCalled)
            {
                pBehaviour._EnableCalled = false;
                Call(pBehaviour, "OnDisable");
            }
        }

        /// <summary>
        /// Calls the parameterless method of that name, any access, most derived declaration first.
        /// Exceptions are logged, as Unity's console does. An IEnumerator result runs as a coroutine.
        /// Returns false when there is no such method.
        /// </summary>
        internal static bool Call(Component pComponent, string pMethod)
        {
            MethodInfo lMethod = FindMethod(pComponent.GetType(), pMethod);
            if (lMethod == null) return false;
            try
            {
                object lResult = lMethod.Invoke(pComponent, null);
                // Every method called here whose result is an IEnumerator is started as a
                // coroutine, Awake and Update included. Unity runs only some messages this way,
                // such as Start, and reports an error for an Update or Awake that is written as a
                // coroutine.
                if (lResult is IEnumerator lRoutine && pComponent is MonoBehaviour lBehaviour) lBehaviour.StartCoroutine(lRoutine);
            }
            catch (TargetInvocationException lException)
            {
                Debug.LogException(lException.InnerException ?? lException);
            }
            return true;
        }

        private static MethodInfo FindMethod(Type pType, string pMethod)
        {
            if (s_Methods.TryGetValue((pType, pMethod), out MethodInfo lFound)) return lFound;
            for (Type lType = pType; lType != null && lType != typeof(Object) && lFound == null; lType = lType.BaseType)
            {
                lFound = lType.GetMethod(pMethod, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            }
            s_Methods[(pType, pMethod)] = lFound;
            return lFound;
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object pTarget, float pDelay) => s_Destroys.Add((pTarget, Time.s_Time + Math.Max(pDelay, 0f)));

        private static void DestroyNow(Object pTarget)
        {
            if (!Object.IsAlive(pTarget)) return;
            switch (pTarget)
            {
                case GameObject lObject:
                    DestroyObject(lObject);
                    break;
                case Transform:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component lComponent:
                    Disable(lComponent);
                    Release(lComponent);
                    lComponent._GameObject._Components.Remove(lComponent);
                    break;
                default:
                    pTarget._Destroyed = true;
                    break;
            }
        }

        /// <summary>OnDisable on the active hierarchy, then OnDestroy (awoken components only), parents before children.</summary>
        private static void DestroyObject(GameObject pObject)
        {
            if (IsRunnable(pObject)) Deactivate(pObject);
            DestroyTree(pObject);
            Transform lTransform = pObject._Transform;
            lTransform._Parent?._Children.Remove(lTransform);
            lTransform._Parent = null;
        }

        private static void DestroyTree(GameObject pObject)
        {
            foreach (Component lComponent in pObject._Components.ToArray()) Release(lComponent);
            foreach (Transform lChild in pObject._Transform._Children.ToArray()) DestroyTree(lChild.gameObject);
            pObject._Destroyed = true;
            s_Objects.Remove(pObject);
        }

        private static void Release(Component pComponent)
        {
            if (pComponent is MonoBehaviour lBehaviour)
            {
                Scheduler.StopAll(lBehaviour);
                Scheduler.CancelInvoke(lBehaviour, null);
            }
            if (pComponent._Awoken) Call(pComponent, "OnDestroy");
            pComponent._Destroyed = true;
            s_Components.Remove(pComponent);
        }

        #endregion

        #region Instantiate

        /// <summary>
        /// Deep-copies the original's GameObject hierarchy. References to objects inside it are
        /// remapped to the copies. Outside a scene build, an active copy is awoken at once.
        /// </summary>
        internal static T Instantiate<T>(T pOriginal, Transform pParent, bool pWorld, Vector3 pPosition, Quaternion pRotation) where T : Object
        {
            if (!Object.IsAlive(pOriginal)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject lSource = pOriginal as GameObject ?? (pOriginal as Component)?._GameObject;
            // An original that is neither a GameObject nor a component throws an ArgumentException
            // in this stub. Unity can instantiate any Object, such as a ScriptableObject or a
            // Material.
            if (lSource is null) throw new ArgumentException("This stand-in instantiates GameObjects and components only.");
            Dictionary<object, object> lMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> lSources = new List<Component>();
            GameObject lCopy = CopyObject(lSource, lMap, lSources);
            foreach (Component lComponent in lSources)
            {
                Component lTarget = (Component)lMap[lComponent];
                Serializer.CopyFields(lComponent, lTarget, lMap);
                if (lComponent is Behaviour lBehaviour) ((Behaviour)lTarget)._Enabled = lBehaviour._Enabled;
            }
            lCopy.name = lSource.name + "(Clone)";
            Transform lTransform = lCopy._Transform;
            if (pParent is not null)
            {
                lTransform._Parent = pParent;
                pParent._Children.Add(lTransform);
            }
            if (pWorld)
            {
                lTransform.position = pPosition;
                lTransform.rotation = pRotation;
            }
            else if (pParent is null)
            {
                lTransform._LocalPosition = lSource._Transform.position;
                lTransform._LocalRotation = lSource._Transform.rotation;
            }
            if (s_Built == null && IsRunnable(lCopy)) Activate(lCopy);
            return (T)lMap[pOriginal];
        }

        private static GameObject CopyObject(GameObject pSource, Dictionary<object, object> pMap, List<Component> pSources)
        {
            GameObject lCopy = new GameObject(pSource.name) { layer = pSource.layer, tag = pSource.tag };
            lCopy._ActiveSelf = pSource._ActiveSelf;
            if (pSource._Transform is RectTransform)
            {
                RectTransform lRect = new RectTransform();
                lCopy._Transform.ReplaceBy(lRect);
                Replace(lCopy._Transform, lRect);
                lCopy._Transform = lRect;
            }
            pMap[pSource] = lCopy;
            pMap[pSource._Transform] = lCopy._Transform;
            lCopy._Transform._LocalPosition = pSource._Transform._LocalPosition;
            lCopy._Transform._LocalRotation = pSource._Transform._LocalRotation;
            lCopy._Transform._LocalScale = pSource._Transform._LocalScale;
            foreach (Component lComponent in pSource._Components)
            {
                if (lComponent is Transform) continue;
                Component lNew = (Component)Activator.CreateInstance(lComponent.GetType(), true);
                Attach(lCopy, lNew);
                pMap[lComponent] = lNew;
                pSources.Add(lComponent);
            }
            foreach (Transform lChild in pSource._Transform._Children)
            {
                GameObject lChildCopy = CopyObject(lChild.gameObject, pMap, pSources);
                lChildCopy._Transform._Parent = lCopy._Transform;
                lCopy._Transform._Children.Add(lChildCopy._Transform);
            }
            return lCopy;
        }

        #endregion
    }
}
