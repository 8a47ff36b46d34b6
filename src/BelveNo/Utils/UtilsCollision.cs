using UnityEngine;

namespace BelveNo.Utils
{
    public static class UtilsCollision
    {
        /// <summary>
        /// All params must be in the same space
        /// </summary>
        public static bool IsPointInsideTriangle(Vector3 pPoint, Vector3 pA, Vector3 pB, Vector3 pC)
        {
            // A point in the triangle's plane lies inside exactly when the three triangles it
            // forms with the edges add up to the whole area. For (0,0),(1,0),(0,1) the area is
            // 0.5, and point (1,1) gives 0.5+0.5+0.5 = 1.5, so it is outside.
            float lTriangleArea = UtilsCollision.TriangleArea(pA, pB, pC);

            float lPTBAreas = UtilsCollision.TriangleArea(pPoint, pA, pB) + UtilsCollision.TriangleArea(pPoint, pB, pC) + UtilsCollision.TriangleArea(pPoint, pC, pA);

            // The tolerance is an absolute area, so it allows more relative error on large
            // triangles than on small ones.
            return Mathf.Abs(lTriangleArea - lPTBAreas) < 0.01f;
        }
        public static bool IsPointInsideTriangle(Vector3 pPoint, Vector3[] pTriangle)
        {
            // pTriangle needs at least three entries; any beyond the third are ignored.
            return UtilsCollision.IsPointInsideTriangle(pPoint, pTriangle[0], pTriangle[1], pTriangle[2]);
        }

        /// <summary>
        /// All params must be in the same space
        /// </summary>
        public static float TriangleArea(Vector3 pA, Vector3 pB, Vector3 pC)
        {
            float lA = (pA - pB).magnitude;
            float lC = (pA - pC).magnitude;
            float lB = (pB - pC).magnitude;

            float lP = (lA + lC + lB) / 2;

            // Heron's formula. For sides 3, 4, 5: s = 6 and 6*3*2*1 = 36, so the area is 6. Max
            // keeps rounding on degenerate triangles from going negative, which would make Sqrt
            // return NaN.
            return Mathf.Sqrt(Mathf.Max(0f, lP * (lP - lA) * (lP - lC) * (lP - lB)));
        }

        /// <summary>
        /// All params must be in the same space (Local or World)
        /// </summary>
        public static float MeshVolume(Mesh pMesh, Transform pTransform)
        {
            float lVolume = 0.0f;
            Vector3[] lVertices = pMesh.vertices;
            int[] lTriangles = pMesh.triangles;

            for (int i = 0; i < pMesh.triangles.Length; i += 3)
            {
                Vector3 p1 = lVertices[lTriangles[i + 0]];
                Vector3 p2 = lVertices[lTriangles[i + 1]];
                Vector3 p3 = lVertices[lTriangles[i + 2]];

                // Signed volumes of tetrahedra to the origin add up to the enclosed volume for a
                // closed mesh. Winding decides the sign, hence the Abs below.
                lVolume += UtilsCollision.TetrahedronVolume(p1, p2, p3, Vector3.zero);
            }

            return Mathf.Abs(lVolume) * pTransform.localScale.x * pTransform.localScale.y * pTransform.localScale.z;
        }

        /// <summary>
        /// All params must be in the same space
        /// </summary>
        public static float TetrahedronVolume(Vector3 pA, Vector3 pB, Vector3 pC, Vector3 pD)
        {
            Vector3 lBToA = pA - pB;
            Vector3 lCToA = pA - pC;
            Vector3 lDToA = pA - pD;

            // Scalar triple product over 6.
            return Vector3.Dot(lBToA, Vector3.Cross(lCToA, lDToA)) / 6.0f;
        }

        /// <summary>
        /// /!\ It's a brut force raytrace, Collider must not be concave shape
        /// </summary>
        public static bool IsPointInsideCollider(Vector3 pPoint, Collider pCollider, ref Bounds pColliderBounds)
        {
            float lMaxDistance = Vector3.Distance(pPoint, pCollider.transform.position);

            // Collider.Raycast tests pCollider alone and does not report it when the ray starts
            // inside, so a hit on the way to its centre means the point is outside it.
            if (pCollider.Raycast(new Ray(pPoint, pCollider.transform.position - pPoint), out RaycastHit hit, lMaxDistance)
                &&
                hit.collider == pCollider)
            {
                return false;
            }

            return true;
        }
    }
}
