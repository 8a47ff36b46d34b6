using System;
using BelveNo.Utils;
using UnityEngine;

/// <summary>
/// Keyboard input that is not movement: the gravity key, and the god mode flag that turns kill
/// zones off.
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
        if (Input.GetKeyDown(_GravityKey))
        {
            OnGravityInput?.Invoke();
        }
    }

    #endregion
}
