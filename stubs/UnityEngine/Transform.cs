// Stand-in for Unity's Transform and RectTransform, written for this project from Unity's documented behaviour; not the real library.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale in a parent/child hierarchy. World values are composed from the
    /// local ones of every ancestor (translate, rotate, scale).
    /// </summary>
    public class Transform : Component
    {
        #region Fields

        internal Vector3 _LocalPosition;
        internal Quaternion _LocalRotation = Quaternion.identity;
        internal Vector3 _LocalScale = Vector3.one;
        internal Transform _Parent;
        internal List<Transform> _Children = new List<Transform>();

        #endregion

        #region Local

        public Vector3 localPosition
        {
            get => _LocalPosition;
            set => _LocalPosition = value;
        }

        public Vector3 localScale
        {
            get => _LocalScale;
            set => _LocalScale = value;
        }

        public Vector3 localEulerAngles
        {
            get => _LocalRotation.eulerAngles;
            set => _LocalRotation = Quaternion.Euler(value);
        }

        #endregion

        #region World

        public Vector3 position
        {
            get => _Parent is null ? _LocalPosition : _Parent.TransformPoint(_LocalPosition);
            set => _LocalPosition = _Parent is null ? value : _Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _Parent is null ? _LocalRotation : _Parent.rotation * _LocalRotation;
            set => _LocalRotation = (_Parent is null ? value : Quaternion.Inverse(_Parent.rotation) * value).normalized;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>World scale as the product of the local scales (rotation ignored).</summary>
        public Vector3 lossyScale => _Parent is null ? _LocalScale : Vector3.Scale(_Parent.lossyScale, _LocalScale);

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>Local point to world point.</summary>
        public Vector3 TransformPoint(Vector3 pPoint)
        {
            Vector3 lInParent = _LocalPosition + _LocalRotation * Vector3.Scale(_LocalScale, pPoint);
            return _Parent is null ? lInParent : _Parent.TransformPoint(lInParent);
        }

        /// <summary>World point to local point.</summary>
        public Vector3 InverseTransformPoint(Vector3 pPoint)
        {
            Vector3 lInParent = _Parent is null ? pPoint : _Parent.InverseTransformPoint(pPoint);
            Vector3 lUnrotated = Quaternion.Inverse(_LocalRotation) * (lInParent - _LocalPosition);
            return new Vector3(Divide(lUnrotated.x, _LocalScale.x), Divide(lUnrotated.y, _LocalScale.y), Divide(lUnrotated.z, _LocalScale.z));
        }

        private static float Divide(float pValue, float pScale) => pScale == 0f ? 0f : pValue / pScale;

        #endregion

        #region Hierarchy

        public Transform parent
        {
            get => _Parent;
            set => SetParent(value, true);
        }

        public Transform root => _Parent is null ? this : _Parent.root;

        public int childCount => _Children.Count;

        public Transform GetChild(int pIndex) => _Children[pIndex];

        /// <summary>Moves the transform under pParent (null: a root). With pWorldPositionStays the world position, rotation and scale are kept.</summary>
        public void SetParent(Transform pParent, bool pWorldPositionStays = true)
        {
            for (Transform lAncestor = pParent; lAncestor is not null; lAncestor = lAncestor._Parent)
            {
                if (ReferenceEquals(lAncestor, this))
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself or of one of its children.");
                    return;
                }
            }
            Vector3 lPosition = position, lScale = lossyScale;
            Quaternion lRotation = rotation;
            bool lWasActive = gameObject.activeInHierarchy;
            _Parent?._Children.Remove(this);
            _Parent = pParent;
            pParent?._Children.Add(this);
            if (pWorldPositionStays)
            {
                position = lPosition;
                rotation = lRotation;
                Vector3 lParentScale = pParent is null ? Vector3.one : pParent.lossyScale;
                _LocalScale = new Vector3(Divide(lScale.x, lParentScale.x), Divide(lScale.y, lParentScale.y), Divide(lScale.z, lParentScale.z));
            }
            if (_GameObject._ActiveSelf)
            {
                Engine.HierarchyActivityChanged(_GameObject, lWasActive);
            }
        }

        /// <summary>Hands place, values and children over to pOther (a RectTransform replacing this one).</summary>
        internal void ReplaceBy(Transform pOther)
        {
            pOther._LocalPosition = _LocalPosition;
            pOther._LocalRotation = _LocalRotation;
            pOther._LocalScale = _LocalScale;
            pOther._Parent = _Parent;
            pOther._Children = _Children;
            if (_Parent is not null) _Parent._Children[_Parent._Children.IndexOf(this)] = pOther;
            foreach (Transform lChild in _Children) lChild._Parent = pOther;
            _Children = new List<Transform>();
            _Parent = null;
        }

        #endregion
    }

    /// <summary>The Transform of UI objects. Added with AddComponent, it replaces the plain Transform.</summary>
    public sealed class RectTransform : Transform
    {
    }
}
