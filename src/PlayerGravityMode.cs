/*
 * Switches the player between normal and inverted gravity and announces each change through
 * OnGravityNormal and OnGravityInverse, which PlayerVFX subscribes to. Turning inverse plays the
 * kill animation and waits for PlayerAnimator.OnKillAnimEnd before mirroring the sprite. Turning
 * back, at a prisoner or through SetNormalGravity, mirrors the sprite at once.
 */
using BelveNo.Utils;
using System;
using UnityEngine;

/// <summary>
/// Owns the gravity direction and mirrors the sprite vertically to match it.
/// </summary>
public class PlayerGravityMode : MonoBehaviour
{
    [SerializeField] private Player _Player;
    [SerializeField] private PlayerCollision _PlayerCollision;
    public enum GravityState
    {
        Normal,
        Inverse
    }
    public Action OnGravityNormal;
    public Action OnGravityInverse;

    public GravityState CurrentGravity = GravityState.Normal;

    private void Start()
    {
        PlayerAnimator.OnKillAnimEnd += OnKillAnimEnd;
    }

    /// <summary>
    /// With a prisoner detected while inverted, this restores normal gravity and refunds one jump.
    /// With normal gravity it inverts. While inverted with no prisoner, it does nothing.
    /// </summary>
    public void GravityStateChanger()
    {
        if (_PlayerCollision.DetectPrisoner() && CurrentGravity == GravityState.Inverse)
        {
            PlayerAnimator.ChangeAnimationState("PlayerPrisonerAnimation");

            OnGravityNormal?.Invoke();

            // The guard keeps jumpCount from going below zero.
            if (_Player.jumpCount > 0)
            {
                _Player.jumpCount--;
            }

            CurrentGravity = GravityState.Normal;
            
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.prisonerSacrifice, transform.position);

            // The sign of the Y scale follows the state, +|y| for Normal and -|y| for Inverse, so
            // repeated calls never compound a flip.
            transform.localScale = new Vector3(transform.localScale.x, (CurrentGravity == GravityState.Normal ? 1 : -1) * Mathf.Abs(transform.localScale.y), transform.localScale.z);
        }
        else
        {
            if (CurrentGravity == GravityState.Normal)
            {
                OnGravityInverse?.Invoke();

                PlayerAnimator.ChangeAnimationState("PlayerKillAnimation");

                CurrentGravity = GravityState.Inverse;

                SoundManager.Instance.PlayOneShot(SoundManager.Instance.playerSacrifice, transform.position);
            }   
        }
    }

    private void OnKillAnimEnd()
    {
        transform.localScale = new Vector3(transform.localScale.x, (CurrentGravity == GravityState.Normal ? 1 : -1) * Mathf.Abs(transform.localScale.y), transform.localScale.z);
    }

    public void SetNormalGravity()
    {
        CurrentGravity = GravityState.Normal;

        transform.localScale = new Vector3(transform.localScale.x, (CurrentGravity == GravityState.Normal ? 1 : -1) * Mathf.Abs(transform.localScale.y), transform.localScale.z);

        // Sets the vignette radius straight to 1 instead of easing it.
        Singleton<Vignette>.Instance.radius = 1;

        OnGravityNormal?.Invoke();
    }

    private void OnDestroy()
    {
        PlayerAnimator.OnKillAnimEnd -= OnKillAnimEnd;
    }
}
