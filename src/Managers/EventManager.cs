using System.Collections.Generic;
using BelveNo.Utils;
using UnityEngine.Events;

/// <summary>
/// Game-wide event hub kept across scenes: one UnityEvent per EventType, created on first use.
/// </summary>
public class EventManager : PersistentSingleton<EventManager>
{
    #region Variables

    private readonly Dictionary<EventType, UnityEvent> _Events = new Dictionary<EventType, UnityEvent>();

    #endregion

    #region Public Methods

    public void AddListener(EventType pEventType, UnityAction pListener)
    {
        if (!_Events.TryGetValue(pEventType, out UnityEvent lEvent))
        {
            lEvent = new UnityEvent();
            _Events.Add(pEventType, lEvent);
        }

        lEvent.AddListener(pListener);
    }

    /// <summary>
    /// Removes the same delegate that was added; a new lambda never matches an earlier one.
    /// </summary>
    public void RemoveListener(EventType pEventType, UnityAction pListener)
    {
        if (_Events.TryGetValue(pEventType, out UnityEvent lEvent))
        {
            lEvent.RemoveListener(pListener);
        }
    }

    /// <summary>
    /// Calls the event's listeners in the order they were added. An event nobody listens to does
    /// nothing.
    /// </summary>
    public void TriggerEvent(EventType pEventType)
    {
        if (_Events.TryGetValue(pEventType, out UnityEvent lEvent))
        {
            lEvent.Invoke();
        }
    }

    #endregion
}
