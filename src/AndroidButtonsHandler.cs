using System;
using BelveNo.Utils;
using UnityEngine;
using UnityEngine.UI;

public class AndroidButtonsHandler : MonoBehaviour
{
    [HideInInspector] public bool isJumpButtonJustPressed;
    [HideInInspector] public bool isJumpButtonPressed;
    [SerializeField] private Button _JumpButton;
    [SerializeField] private Button _GravityButton;
    [SerializeField] private Button _GodButton;
    
    [SerializeField] private GameObject _JoystickParent;
    [SerializeField] private JoystickController _Joystick;
    [HideInInspector] public float joystickInput;

    public static AndroidButtonsHandler currentAndroidHandler;

    public event Action OnAndroidGravityButtonPressed;

    void Awake()
    {
        currentAndroidHandler = this;
#if UNITY_ANDROID
        _JumpButton.gameObject.SetActive(true);
        _GravityButton.gameObject.SetActive(true);
        _GodButton.gameObject.SetActive(true);
        _JoystickParent.gameObject.SetActive(true);
#endif
    }

    private void Update()
    {
        joystickInput = _Joystick.InputValue;
    }

    public void OnJumpButtonPressed()
    {
        isJumpButtonPressed = true;
        isJumpButtonJustPressed = true;
        Player.Instance.JumpInput();
        isJumpButtonJustPressed = false;
    }

    public void OnJumpButtonUp()
    {
        isJumpButtonPressed = false;
    }

    public void OnGravityButtonPressed()
    {
        OnAndroidGravityButtonPressed?.Invoke();
    }

    public void OnGodButtonPressed()
    {
        InputManager.Instance.IsGodMode = !InputManager.Instance.IsGodMode;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
