// Stand-in for Unity's Bounds and Mesh, written for this project from Unity's documented behaviour; not the real library.

namespace UnityEngine
{
    #region Bounds

    /// <summary>Axis-aligned box given by centre and size.</summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 pCenter, Vector3 pSize)
        {
            center = pCenter;
            size = pSize;
        }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public override string ToString() => $"Center: {center}, Extents: {extents}";
    }

    #endregion

    #region Mesh

    /// <summary>Vertices and triangle indices only.</summary>
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
    }

    #endregion
}
