/*
 * Moves an on-screen joystick knob with touch input and reports its horizontal direction as -1, 0
 * or 1. OnPointerDown sets the pressed state and OnPointerUp clears it. While pressed, each frame
 * moves the knob toward a touch inside a square around the base, clamped to a smaller square.
 * InputValue compares the knob's x with the base position taken from JoystickBackground in Start.
 */
using UnityEngine;

public class JoystickController : MonoBehaviour
{
    public float InputValue
    {
        get
        {
            // A dead zone of MIN_AMP_TOUCH (43.75) units on each side returns 0: a knob 50 units
            // left of the base gives -1, while 20 units left gives 0.
            float value = 0;

            if(!_IsPressed)
            {
                return value;
            }

            //left
            if(transform.position.x < _BasePos.x - MIN_AMP_TOUCH)
            {
                value = -1;
            }

            //right
            else if(transform.position.x > _BasePos.x + MIN_AMP_TOUCH)
            {
                value = 1;
            }

            return value;
        }
    }

    private RectTransform _RectTransform;
    private Vector3 _BasePos;
    private bool _IsPressed;
    private Touch _JoyTouch;
    /// <summary>
    /// The knob stays within 175 units of the base on each axis, while touches count within 400;
    /// both ranges are squares, not circles.
    /// </summary>
    private const float MAX_AMP_JOY = 175;
    private const float MAX_AMP_TOUCH = 400;
    private const float MIN_AMP_TOUCH = 43.75f;

    private void Awake()
    {
        _RectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        // The base is captured once, so moving the background later leaves every range anchored to
        // the old spot.
        _BasePos = JoystickBackground.instance.transform.position;
    }

    private void Update()
    {
        if(_IsPressed)
        {
            // A later touch in range overwrites an earlier one, so with several touches the knob
            // follows the highest-indexed one.
            for (int index = 0; index < Input.touchCount; index++)
            {
                if (IsTouchInJoytickRange(Input.GetTouch(index).position))
                {
                    _JoyTouch = Input.GetTouch(index);
                    transform.position = GetJoystickPos(_JoyTouch.position);
                }
            }
        }
    }

    public void OnPointerDown()
    {
        _IsPressed = true;

        for (int index = 0; index < Input.touchCount; index++)
        {
            if (IsTouchInJoytickRange(Input.GetTouch(index).position))
            {
                // Update picks among the touches again each frame, so the touch stored here does
                // not decide which finger moves the knob.
                _JoyTouch = Input.GetTouch(index);
            }
        }
    }

    public void OnPointerUp()
    {
        _IsPressed = false;
        // Returns the knob to rest at the base position.
        transform.position = _BasePos;
    }

    private bool IsTouchInJoytickRange(Vector3 pTouchPos)
    {
        return pTouchPos.x >= _BasePos.x-MAX_AMP_TOUCH && pTouchPos.x <= _BasePos.x + MAX_AMP_TOUCH && pTouchPos.y >= _BasePos.y - MAX_AMP_TOUCH && pTouchPos.y <= _BasePos.y + MAX_AMP_TOUCH;
    }

    private Vector3 GetJoystickPos(Vector2 pTouchPos)
    {
        // z is always set to 0, whatever the knob's current z.
        return new Vector3(Mathf.Clamp(pTouchPos.x, _BasePos.x - MAX_AMP_JOY, _BasePos.x + MAX_AMP_JOY), Mathf.Clamp(pTouchPos.y, _BasePos.y - MAX_AMP_JOY, _BasePos.y + MAX_AMP_JOY), 0);
    }
}
