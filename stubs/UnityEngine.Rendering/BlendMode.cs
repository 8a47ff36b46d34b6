// Stand-in for Unity's UnityEngine.Rendering blend modes, written for this project from Unity's documented values; not the real library.

namespace UnityEngine.Rendering
{
    /// <summary>Blend factors, with Unity's documented numbers.</summary>
    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        SrcAlpha = 5,
        OneMinusSrcAlpha = 10,
    }
}
