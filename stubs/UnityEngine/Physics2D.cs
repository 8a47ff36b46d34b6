// Stand-in for Unity's 2D physics queries and colliders, written for this project from Unity's documented behaviour; not the real library.
using System.Collections.Generic;

namespace UnityEngine
{
    #region Colliders

    /// <summary>Base of the 2D colliders. Only box colliders take part in queries.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        /// <summary>World-space box, rotation ignored.</summary>
        public virtual Bounds bounds => new Bounds(WorldCenter, Vector3.zero);

        /// <summary>Transform position plus the offset scaled by the lossy scale.</summary>
        internal Vector3 WorldCenter
        {
            get
            {
                Vector3 lScale = transform.lossyScale;
                Vector3 lPos = transform.position;
                return new Vector3(lPos.x + offset.x * lScale.x, lPos.y + offset.y * lScale.y, lPos.z);
            }
        }
    }

    /// <summary>Axis-aligned box collider: size × |lossyScale| around the offset centre.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 lScale = transform.lossyScale;
                return new Bounds(WorldCenter, new Vector3(size.x * Mathf.Abs(lScale.x), size.y * Mathf.Abs(lScale.y), 0f));
            }
        }
    }

    #endregion

    #region RaycastHit2D

    /// <summary>Result of a 2D cast; collider is null when nothing was hit.</summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
    }

    #endregion

    #region Physics2D

    /// <summary>
    /// Queries over the active, enabled BoxCollider2D of the scene whose layer is in the mask, in x and y
    /// only: z (of colliders and queries) plays no part. Nothing is simulated.
    /// </summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>When false, casts skip colliders that already overlap the start box or hold the ray origin.</summary>
        public static bool queriesStartInColliders = true;

        public static RaycastHit2D Raycast(Vector2 pOrigin, Vector2 pDirection, float pDistance = Mathf.Infinity, int pLayerMask = DefaultRaycastLayers)
        {
            return Cast(pOrigin, Vector2.zero, pDirection, pDistance, pLayerMask);
        }

        /// <summary>Sweeps the box (angle ignored) along the direction and returns the nearest hit.</summary>
        public static RaycastHit2D BoxCast(Vector2 pOrigin, Vector2 pSize, float pAngle, Vector2 pDirection, float pDistance = Mathf.Infinity, int pLayerMask = DefaultRaycastLayers)
        {
            return Cast(pOrigin, pSize * 0.5f, pDirection, pDistance, pLayerMask);
        }

        /// <summary>Colliders whose box lies within the radius of the point.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 pPoint, float pRadius, int pLayerMask = DefaultRaycastLayers)
        {
            List<Collider2D> lResult = new List<Collider2D>();
            foreach (BoxCollider2D lCollider in Colliders(pLayerMask))
            {
                Bounds lBox = lCollider.bounds;
                Vector2 lClosest = new Vector2(Mathf.Clamp(pPoint.x, lBox.min.x, lBox.max.x), Mathf.Clamp(pPoint.y, lBox.min.y, lBox.max.y));
                if ((lClosest - pPoint).sqrMagnitude <= pRadius * pRadius)
                {
                    lResult.Add(lCollider);
                }
            }
            return lResult.ToArray();
        }

        private static IEnumerable<BoxCollider2D> Colliders(int pLayerMask)
        {
            foreach (BoxCollider2D lCollider in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (lCollider.enabled && (pLayerMask & (1 << lCollider.gameObject.layer)) != 0)
                {
                    yield return lCollider;
                }
            }
        }

        private static RaycastHit2D Cast(Vector2 pOrigin, Vector2 pHalf, Vector2 pDirection, float pDistance, int pLayerMask)
        {
            Vector2 lDir = pDirection.normalized;
            RaycastHit2D lBest = default;
            float lBestDistance = float.PositiveInfinity;
            foreach (BoxCollider2D lCollider in Colliders(pLayerMask))
            {
                Bounds lBox = lCollider.bounds;
                if (!BoxSweep.Sweep(2, pOrigin, pHalf, lDir, lBox.center, lBox.extents, out float lEnter, out int lAxis))
                {
                    continue;
                }
                bool lStartsInside = lEnter < 0f;
                if (lStartsInside && !queriesStartInColliders)
                {
                    continue;
                }
                float lDistance = Mathf.Max(lEnter, 0f);
                if (lDistance > pDistance || lDistance >= lBestDistance)
                {
                    continue;
                }
                lBestDistance = lDistance;
                Vector2 lCentre = pOrigin + lDir * lDistance;
                Vector2 lNormal = -lDir;
                Vector2 lPoint = lCentre;
                if (!lStartsInside)
                {
                    lNormal = lAxis == 0 ? new Vector2(-Mathf.Sign(lDir.x), 0f) : new Vector2(0f, -Mathf.Sign(lDir.y));
                    lPoint = new Vector2(
                        lAxis == 0 ? lBox.center.x + lNormal.x * lBox.extents.x : OverlapMiddle(lCentre.x, pHalf.x, lBox.min.x, lBox.max.x),
                        lAxis == 1 ? lBox.center.y + lNormal.y * lBox.extents.y : OverlapMiddle(lCentre.y, pHalf.y, lBox.min.y, lBox.max.y));
                }
                lBest = new RaycastHit2D { collider = lCollider, point = lPoint, normal = lNormal, distance = lDistance };
            }
            return lBest;
        }

        /// <summary>Middle of the overlap of [pCentre ± pHalf] and [pMin, pMax].</summary>
        private static float OverlapMiddle(float pCentre, float pHalf, float pMin, float pMax)
        {
            return (Mathf.Max(pCentre - pHalf, pMin) + Mathf.Min(pCentre + pHalf, pMax)) * 0.5f;
        }
    }

    #endregion

    #region BoxSweep

    /// <summary>
    /// Slab test of a box of half size pHalf moving from pOrigin along pDir against a box (centre, extents),
    /// over the first pAxes axes only (2: x and y, z ignored; 3: all): the entry distance along the ray
    /// and the axis of entry. Grazing contacts (touching sides parallel to the motion) do not
    /// count; a negative entry means the start already overlaps.
    /// </summary>
    internal static class BoxSweep
    {
        internal static bool Sweep(int pAxes, Vector3 pOrigin, Vector3 pHalf, Vector3 pDir, Vector3 pCentre, Vector3 pExtents, out float pEnter, out int pAxis)
        {
            pEnter = float.NegativeInfinity;
            float lExit = float.PositiveInfinity;
            pAxis = -1;
            for (int i = 0; i < pAxes; i++)
            {
                float lReach = pExtents[i] + pHalf[i];
                float lDelta = pCentre[i] - pOrigin[i];
                if (pDir[i] == 0f)
                {
                    if (Mathf.Abs(lDelta) >= lReach)
                    {
                        return false;
                    }
                    continue;
                }
                float lNear = (lDelta - Mathf.Sign(pDir[i]) * lReach) / pDir[i];
                float lFar = (lDelta + Mathf.Sign(pDir[i]) * lReach) / pDir[i];
                if (lNear > pEnter)
                {
                    pEnter = lNear;
                    pAxis = i;
                }
                lExit = Mathf.Min(lExit, lFar);
            }
            return pEnter < lExit && lExit > 0f;
        }
    }

    #endregion
}
