using System;
using BelveNo.Utils;
using Managers;
using UnityEngine;

/// <summary>
/// Keyboard input that is not movement: the gravity key, gated like the player's other input
/// (allowed, time running), and the god mode flag that turns kill zones off.
/// </summary>
public class InputManager : Singleton<InputManager>
{
    #region Variables

    [SerializeField] private KeyCode _GravityKey = KeyCode.E;

    public event Action OnGravityInput;

    public bool IsGodMode { get; set; }

    #endregion

    #region MonoBehaviour Methods

    private void Update()
    {
        if (Input.GetKeyDown(_GravityKey) && GameManager.Instance.isInputAllowed && Time.timeScale > 0)
        {
            OnGravityInput?.Invoke();
        }
    }

    #endregion
}
