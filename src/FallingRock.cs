/*
 * Moves a rock each frame through a delegate that the SetMode methods swap. Start resets speed and
 * gravity and picks the falling mode.
 */
using System;
using UnityEngine;

public class FallingRock : MonoBehaviour
{
    [Header("Roll")]
    [SerializeField] float _InitialSpeed = 4f;
    [SerializeField] Vector3 _HorizontalDirection = Vector2.right;
    [SerializeField] float _RollFriction = .9999f;

    [Header("Fall")]
    [SerializeField] float _InitialGravityStrength = 4f;
    [SerializeField] float _MaxGravityStrength = 10f;
    [SerializeField] float _GravityAccel = 7f;

    float _Speed;
    float _Gravity;

    event Action DoAction;

    public void Start()
    {
        _Speed = _InitialSpeed;
        _Gravity = _InitialGravityStrength;

        SetModeFall();
    }

    public void Update()
    {
        DoAction();

        print(_Gravity);
    }

    void SetModeVoid()
    {
        DoAction = DoActionVoid;
    }

    void DoActionVoid()
    {
    }

    void SetModeFall()
    {
        _Gravity = _InitialGravityStrength;

        DoAction = DoActionFall;
    }

    void DoActionFall()
    {
        transform.position += (Vector3)Vector2.down * _Gravity * Time.deltaTime;
        // Gravity grows by 7 units per second from 4 and is held at 10, so it peaks after (10 − 4)
        // / 7 ≈ 0.86 s.
        _Gravity = Mathf.Clamp(_Gravity + _GravityAccel * Time.deltaTime, _InitialGravityStrength, _MaxGravityStrength);

        DoActionRoll();
    }

    void SetModeRoll()
    {
        DoAction = DoActionRoll;
    }

    void DoActionRoll()
    {
        transform.position += _HorizontalDirection * _Speed * Time.deltaTime;
        // Speed drops linearly by _RollFriction per second and stops at 0: from 4 at about 1 per
        // second, the rock halts after roughly 4 s.
        _Speed = Mathf.Max(0, _Speed - (_RollFriction * Time.deltaTime));
    }
}
