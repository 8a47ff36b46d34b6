// Stand-in for Unity's UnityEvent, written for this project from Unity's documented behaviour; not the real library.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// A list of listeners run in the order they were added. Invoke runs the listeners present when it
    /// starts, so listeners added or removed meanwhile count from the next call.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> _Listeners = new List<UnityAction>();

        public void AddListener(UnityAction pCall) => _Listeners.Add(pCall);

        public void RemoveListener(UnityAction pCall) => _Listeners.Remove(pCall);

        public void Invoke()
        {
            foreach (UnityAction lCall in _Listeners.ToArray())
            {
                // As in Unity, a listener whose target object has been destroyed is skipped.
                if (!(lCall.Target is UnityEngine.Object lTarget) || lTarget != null)
                {
                    lCall();
                }
            }
        }
    }
}
