// Stand-in for Unity's 3D physics queries and colliders, written for this project from Unity's documented behaviour; not the real library.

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

    /// <summary>Base of the 3D colliders. Only box colliders take part in queries.</summary>
    public class Collider : Component
    {
        public bool enabled = true;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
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

    #region Physics

    /// <summary>3D ray queries over active, enabled BoxColliders. As in Unity, a collider holding the origin is not hit.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray pRay, out RaycastHit pHit, float pMaxDistance = Mathf.Infinity, int pLayerMask = DefaultRaycastLayers)
        {
            pHit = default;
            float lBest = float.PositiveInfinity;
            foreach (BoxCollider lCollider in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!lCollider.enabled || (pLayerMask & (1 << lCollider.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds lBox = lCollider.bounds;
                if (!BoxSweep.Sweep(3, pRay.origin, Vector3.zero, pRay.direction, lBox.center, lBox.extents, out float lEnter, out int lAxis)
                    || lEnter < 0f || lEnter > pMaxDistance || lEnter >= lBest)
                {
                    continue;
                }
                lBest = lEnter;
                Vector3 lNormal = Vector3.zero;
                lNormal[lAxis] = -Mathf.Sign(pRay.direction[lAxis]);
                pHit = new RaycastHit { collider = lCollider, point = pRay.GetPoint(lEnter), normal = lNormal, distance = lEnter };
            }
            return pHit.collider != null;
        }
    }

    #endregion
}
