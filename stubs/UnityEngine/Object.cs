// Stand-in for Unity's Object, written for this project from Unity's documented behaviour; not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null with ==, !=
    /// and as a bool; `is null` still tests the reference.
    /// </summary>
    public class Object
    {
        #region Fields

        private static int s_NextId;

        internal readonly int _Id = ++s_NextId;
        internal bool _Destroyed;
        private string _Name = "";

        #endregion

        #region Identity

        public virtual string name
        {
            get => _Name;
            set => _Name = value;
        }

        internal static bool IsAlive(Object pObject) => pObject is not null && !pObject._Destroyed;

        public static bool operator ==(Object pA, Object pB)
        {
            bool lANull = !IsAlive(pA), lBNull = !IsAlive(pB);
            return lANull || lBNull ? lANull && lBNull : ReferenceEquals(pA, pB);
        }

        public static bool operator !=(Object pA, Object pB) => !(pA == pB);

        public static implicit operator bool(Object pObject) => IsAlive(pObject);

        public override bool Equals(object pOther) => pOther is Object lOther ? this == lOther : pOther is null && !IsAlive(this);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T pOriginal, Transform pParent) where T : Object => Engine.Instantiate(pOriginal, pParent, false, default, default);

        public static T Instantiate<T>(T pOriginal, Vector3 pPosition, Quaternion pRotation) where T : Object => Engine.Instantiate(pOriginal, null, true, pPosition, pRotation);

        public static T Instantiate<T>(T pOriginal, Vector3 pPosition, Quaternion pRotation, Transform pParent) where T : Object => Engine.Instantiate(pOriginal, pParent, true, pPosition, pRotation);

        #endregion

        #region Destroy and find

        /// <summary>Destroys the object at the end of this frame, or pDelay seconds (scaled) from now.</summary>
        public static void Destroy(Object pObject, float pDelay = 0f)
        {
            if (IsAlive(pObject))
            {
                Engine.ScheduleDestroy(pObject, pDelay);
            }
        }

        /// <summary>Keeps the root of the object's hierarchy across scene loads.</summary>
        public static void DontDestroyOnLoad(Object pTarget)
        {
            GameObject lObject = pTarget as GameObject ?? (pTarget as Component)?.gameObject;
            if (IsAlive(lObject))
            {
                lObject.transform.root.gameObject._Kept = true;
            }
        }

        /// <summary>First T on a live, active scene object, in creation order (disabled behaviours included).</summary>
        public static T FindObjectOfType<T>() where T : Object => Engine.FindAll<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll<T>().ToArray();

        #endregion
    }

    /// <summary>Data asset. Created with CreateInstance; no scene lifecycle.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type pType)
        {
            ScriptableObject lAsset = (ScriptableObject)Activator.CreateInstance(pType, true);
            lAsset.name = "";
            Serializer.FillEmpty(lAsset);
            return lAsset;
        }
    }

    /// <summary>
    /// The serializer's rules: which fields are serialized, the empty values a new component gets,
    /// and the deep copy Instantiate makes.
    /// </summary>
    internal static class Serializer
    {
        #region Rules

        private static readonly Assembly s_StubAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>True for types written in this stand-in (they copy all their fields).</summary>
        internal static bool IsStubType(Type pType) => pType.Assembly == s_StubAssembly;

        /// <summary>Types whose declared fields belong to the engine and are never copied as data.</summary>
        private static bool IsEngineBase(Type pType) =>
            pType == typeof(object) || pType == typeof(Object) || pType == typeof(Component) || pType == typeof(Behaviour)
            || pType == typeof(MonoBehaviour) || pType == typeof(ScriptableObject) || pType == typeof(Transform);

        private static bool IsSerializableType(Type pType)
        {
            if (typeof(Delegate).IsAssignableFrom(pType)) return false;
            if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || typeof(Object).IsAssignableFrom(pType)) return true;
            if (pType.IsArray) return pType.GetArrayRank() == 1 && IsSerializableType(pType.GetElementType());
            if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(pType.GetGenericArguments()[0]);
            if (pType.Assembly == typeof(object).Assembly) return false;
            return pType.IsValueType ? IsMarkedSerializable(pType) || IsStubType(pType) : IsMarkedSerializable(pType) && !pType.IsAbstract;
        }

        private static bool IsMarkedSerializable(Type pType) => pType.IsDefined(typeof(SerializableAttribute), false);

        /// <summary>Public or [SerializeField], not static, not readonly, not [NonSerialized], of a serializable type.</summary>
        private static bool IsSerialized(FieldInfo pField) =>
            !pField.IsStatic && !pField.IsInitOnly && !pField.IsDefined(typeof(NonSerializedAttribute), false)
            && (pField.IsPublic || pField.IsDefined(typeof(SerializeField), true))
            && IsSerializableType(pField.FieldType);

        /// <summary>Data fields of the type and its bases, engine bases excluded: serialized ones for game types, all for stand-in types.</summary>
        private static FieldInfo[] DataFields(Type pType)
        {
            lock (s_FieldCache)
            {
                if (!s_FieldCache.TryGetValue(pType, out FieldInfo[] lFields))
                {
                    List<FieldInfo> lList = new List<FieldInfo>();
                    for (Type lType = pType; lType != null && !IsEngineBase(lType); lType = lType.BaseType)
                    {
                        foreach (FieldInfo lField in lType.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        {
                            if (IsStubType(lType) || IsSerialized(lField))
                            {
                                lList.Add(lField);
                            }
                        }
                    }
                    lFields = lList.ToArray();
                    s_FieldCache[pType] = lFields;
                }
                return lFields;
            }
        }

        #endregion

        #region Empty values

        /// <summary>Gives null serialized fields of game types (string, list, array, [Serializable] class) empty values.</summary>
        internal static void FillEmpty(object pTarget, int pDepth = 0)
        {
            if (pDepth > 7) return;
            foreach (FieldInfo lField in DataFields(pTarget.GetType()))
            {
                if (IsStubType(lField.DeclaringType) || lField.GetValue(pTarget) != null) continue;
                Type lType = lField.FieldType;
                object lValue = null;
                if (lType == typeof(string)) lValue = "";
                else if (lType.IsArray) lValue = Array.CreateInstance(lType.GetElementType(), 0);
                else if (lType.IsGenericType && lType.GetGenericTypeDefinition() == typeof(List<>)) lValue = Activator.CreateInstance(lType);
                else if (!lType.IsValueType && !typeof(Object).IsAssignableFrom(lType) && lType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    lValue = Activator.CreateInstance(lType, true);
                    FillEmpty(lValue, pDepth + 1);
                }
                lField.SetValue(pTarget, lValue);
            }
        }

        #endregion

        #region Copy

        /// <summary>Copies the data fields of pSource into pTarget, cloning containers and remapping engine objects through pMap.</summary>
        internal static void CopyFields(object pSource, object pTarget, Dictionary<object, object> pMap)
        {
            foreach (FieldInfo lField in DataFields(pSource.GetType()))
            {
                lField.SetValue(pTarget, Clone(lField.GetValue(pSource), pMap));
            }
        }

        private static object Clone(object pValue, Dictionary<object, object> pMap)
        {
            if (pValue == null) return null;
            if (pValue is Object lObject) return pMap.TryGetValue(lObject, out object lCopy) ? lCopy : lObject;
            Type lType = pValue.GetType();
            if (lType.IsValueType || pValue is string || pValue is Delegate) return pValue;
            if (pMap.TryGetValue(pValue, out object lDone)) return lDone;
            if (pValue is Array lArray)
            {
                Array lNew = Array.CreateInstance(lType.GetElementType(), lArray.Length);
                pMap[pValue] = lNew;
                for (int i = 0; i < lArray.Length; i++) lNew.SetValue(Clone(lArray.GetValue(i), pMap), i);
                return lNew;
            }
            if (lType.IsGenericType && lType.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList lNew = (IList)Activator.CreateInstance(lType);
                pMap[pValue] = lNew;
                foreach (object lItem in (IList)pValue) lNew.Add(Clone(lItem, pMap));
                return lNew;
            }
            if (IsMarkedSerializable(lType) && lType.Assembly != typeof(object).Assembly)
            {
                object lNew = lType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(lType, true)
                    : RuntimeHelpers.GetUninitializedObject(lType);
                pMap[pValue] = lNew;
                CopyFields(pValue, lNew, pMap);
                return lNew;
            }
            return pValue;
        }

        #endregion
    }
}
