// Stand-in for Unity's Animator, written for this project from Unity's documented behaviour; not the real library. No clip is played.
namespace UnityEngine
{
    /// <summary>Records the state last asked for by Play, and its speed.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;

        /// <summary>The state last passed to Play, or null (for the host to show).</summary>
        public string CurrentState { get; private set; }

        public void Play(string pStateName, int pLayer = -1, float pNormalizedTime = float.NegativeInfinity)
        {
            CurrentState = pStateName;
        }
    }
}
