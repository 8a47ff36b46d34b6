/*
 * Plays player clips through one static Animator, so any code can call ChangeAnimationState
 * without a reference. Kill and prisoner clips are protected: falling, idle and run requests are
 * ignored until _KillTime has passed, and Update moves a finished kill clip on to falling. Landing
 * events from Player force the idle clip past these rules.
 */
using System;
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    private static Animator animator;
    public static string currentState;
    private static float _ElapsedTime = 0f;
    private static float _KillTime = 0.2f;
    public static event Action OnKillAnimEnd;

    void Start()
    {
        animator = GetComponent<Animator>();
        Player.OnFloorTouched += OnFloorTouched;
        Player.OnRoofTouched += OnRoofTouched;
    }
    void Update()
    {
        if (currentState == "PlayerKillAnimation")
        {
            _ElapsedTime += Time.deltaTime;
            if (_ElapsedTime >= _KillTime)
            {
                ChangeAnimationState("PlayerFallingAnimation");
            }
        }
        else if (currentState == "PlayerPrisonerAnimation")
        {
            // Timed as the kill clip, so falling, idle or run may replace it after _KillTime.
            _ElapsedTime += Time.deltaTime;
        }
    }
    public static void ChangeAnimationState(string pNewState)
    {
        // Asking for the current state is ignored, so the clip does not restart and the timer
        // keeps running.
        if (currentState == pNewState) return;
        if (pNewState == "PlayerKillAnimation")
        {
            _ElapsedTime = 0f;
        }
        else if (pNewState == "PlayerFallingAnimation" || pNewState == "PlayerIdleAnimation" || pNewState == "PlayerRunAnimation")
        {
            // Example: a kill clip starts, a falling request at 0.15 s is dropped, and at 0.2 s
            // Update's own falling request passes and fires OnKillAnimEnd.
            if (currentState == "PlayerKillAnimation")
            {
                if (_ElapsedTime < _KillTime)
                {
                    return;
                }
            }
        }
        if (currentState == "PlayerKillAnimation")
        {
            OnKillAnimEnd?.Invoke();
        }

        if (pNewState == "PlayerPrisonerAnimation")
        {
            _ElapsedTime = 0f;
        }
        else if (pNewState == "PlayerFallingAnimation" || pNewState == "PlayerIdleAnimation" || pNewState == "PlayerRunAnimation")
        {
            if (currentState == "PlayerPrisonerAnimation")
            {
                if (_ElapsedTime < _KillTime)
                {
                    return;
                }
            }
        }
        _ElapsedTime = 0f;
        animator.Play(pNewState);
        currentState = pNewState;
    }

    private static void OnRoofTouched()
    {
        _ElapsedTime = 0f;
        animator.Play("PlayerIdleAnimation");
        // Unlike the floor handler, a roof landing also fires OnKillAnimEnd, whatever clip was
        // playing.
        OnKillAnimEnd?.Invoke();
        currentState = "PlayerIdleAnimation";
    }

    private static void OnFloorTouched()
    {
        _ElapsedTime = 0f;
        animator.Play("PlayerIdleAnimation");
        currentState = "PlayerIdleAnimation";
    }

    private void OnDestroy()
    {
        Player.OnFloorTouched -= OnFloorTouched;
        Player.OnRoofTouched -= OnRoofTouched;
    }
}
