using UnityEngine;

/// <summary>
/// Plays the boss model's animations on the Animator beside it.
/// </summary>
public class BossAnimator : MonoBehaviour
{
    public static BossAnimator instance;

    private Animator _Animator;

    private void Awake()
    {
        instance = this;
        _Animator = GetComponent<Animator>();
    }

    public void PlayDeathAnim()
    {
        _Animator.Play(Global.BOSS_DEATH);
    }
}
