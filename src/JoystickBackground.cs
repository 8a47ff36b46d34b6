using UnityEngine;

/// <summary>
/// The joystick's fixed base; JoystickController reads its position as the knob's rest point.
/// </summary>
public class JoystickBackground : MonoBehaviour
{
    public static JoystickBackground instance;

    private void Awake()
    {
        instance = this;
    }
}
