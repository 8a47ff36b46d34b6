// Stand-in for Unity's 3D colliders and their ray query, written for this project from Unity's documented behaviour; not the real library.

namespace UnityEngine
{
    #region Ray

    /// <summary>Origin and normalised direction.</summary>
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 pOrigin, Vector3 pDirection)
        {
            origin = pOrigin;
            direction = pDirection.normalized;
        }

        public Vector3 GetPoint(float pDistance) => origin + direction * pDistance;
    }

    #endregion

    #region Colliders

    /// <summary>Base of the 3D colliders. Only box colliders can be hit.</summary>
    public class Collider : Component
    {
        public bool enabled = true;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>A ray against this collider alone. As in Unity, a ray that starts inside it does not hit it.</summary>
        public virtual bool Raycast(Ray pRay, out RaycastHit pHit, float pMaxDistance)
        {
            pHit = default;
            return false;
        }
    }

    /// <summary>Axis-aligned box collider: size × |lossyScale| around the scaled centre, rotation ignored.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 lScale = transform.lossyScale;
                Vector3 lAbs = new Vector3(Mathf.Abs(lScale.x), Mathf.Abs(lScale.y), Mathf.Abs(lScale.z));
                return new Bounds(transform.position + Vector3.Scale(center, lScale), Vector3.Scale(size, lAbs));
            }
        }

        public override bool Raycast(Ray pRay, out RaycastHit pHit, float pMaxDistance)
        {
            pHit = default;
            Bounds lBox = bounds;
            if (!enabled || !BoxSweep.Sweep(3, pRay.origin, Vector3.zero, pRay.direction, lBox.center, lBox.extents, out float lEnter, out int lAxis)
                || lEnter < 0f || lEnter > pMaxDistance)
            {
                return false;
            }
            Vector3 lNormal = Vector3.zero;
            lNormal[lAxis] = -Mathf.Sign(pRay.direction[lAxis]);
            pHit = new RaycastHit { collider = this, point = pRay.GetPoint(lEnter), normal = lNormal, distance = lEnter };
            return true;
        }
    }

    /// <summary>Result of a 3D cast.</summary>
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }

    #endregion
}
