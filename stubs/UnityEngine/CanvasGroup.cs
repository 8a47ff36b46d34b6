// Stand-in for Unity's CanvasGroup, written for this project from Unity's documented behaviour; not the real library.
namespace UnityEngine
{
    /// <summary>Holds the group's alpha; nothing is drawn.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
