/*
 * Drives the player's visual feedback from events: death, respawn, gravity inversion and return,
 * and slow-motion start and end. Gravity and slow-motion changes ease the shared Vignette radius
 * through one coroutine slot, and inverting gravity also slows time and zooms the camera. Death
 * freezes time, then raises OnRespawn once, which spawns particles and reopens input.
 * _IsDeathPlayed links these paths: it blocks repeat deaths until respawn and keeps an ending slow
 * motion from undoing a death's time stop.
 */
using BelveNo.Utils;
using Managers;
using System.Collections;
using UnityEngine;

public class PlayerVFX : MonoBehaviour
{
    [SerializeField] private Player _Player;
    [SerializeField] private PlayerCollision _PlayerCollision;
    [SerializeField] private ParticleSystem _PlayerRespawnParticleWhite;
    [SerializeField] private ParticleSystem _PlayerRespawnParticle;
    [SerializeField] private ParticleSystem _PlayerDeathParticle;
    [SerializeField] private ParticleSystem _PlayerDeathExplosionParticle;
    [SerializeField] private ParticleSystem _GravityModeParticles;
    [SerializeField] private ParticleSystem _GravityExplosionParticles;

    [SerializeField] private float _IntensityDeathScreenShake = 2f;
    [SerializeField] private float _DurationDeathScreenShake = 0.3f;

    [SerializeField] private AnimationCurve _PlayerDeathScreenShakeCurve;

    [Header("Sacrifice VFX")]
    [SerializeField] private float _StartRadius = 1f;
    [SerializeField] private float _EndRadius = 0.5f;
    [SerializeField] private float _TransitionDuration = 0.5f;

    [Header("SlowMo Settings")]
    [SerializeField] private float _ZoomValue = 14f;
    [SerializeField] private float _BaseZoomDuration = 0.5f;
    [SerializeField] private float _SlowMoScale = 0.2f;
    [SerializeField] private float _SlowMoDuration = 0.5f;

    [Header("Boss Slowmo")]
    [SerializeField] private float _ZoomValueBoss = 14f;
    [SerializeField] private float _BossEndZoomDuration = 0.5f;
    [SerializeField] private float _BossStartZoomDuration = 0.5f;
    [SerializeField] private float _TransitionDurationBoss = 0.1f;

    /// <summary>
    /// This flag is set on death and cleared on respawn. While it is set, further death events are
    /// ignored and SlowMoCoroutine leaves the time scale alone.
    /// </summary>
    private bool _IsDeathPlayed;
    /// <summary>
    /// Ensures OnRespawn fires only once per death, even if several PlayerDeathCoroutine runs end.
    /// </summary>
    private bool _IsRespawnOnce;

    /// <summary>
    /// Holds the running vignette transition, so a new one can stop it before both write the
    /// radius.
    /// </summary>
    private Coroutine _SacrificeCoroutine;

    private void Awake()
    {
        // Stopped here so the gravity particles play only once a transition ends under inverse
        // gravity.
        _GravityModeParticles.Stop();
    }
    private void Start()
    {
        _Player.OnPlayerDead += ON_PlayerDead;

        // OnGravityInverse gets two handlers: this camera and slow-motion one, and the vignette
        // one subscribed below.
        _Player.PlayerGravityModeRef.OnGravityInverse += ON_GravityInverseCamera;

        // Each slow-motion event gets a camera zoom and a vignette transition. The boss transition
        // duration applies only on the way in.
        _Player.OnSlowMotionStart += () =>
        {
            Singleton<CameraManager>.Instance.LaunchZoomLerp(CameraManager.ELerpType.Default, _BossStartZoomDuration, _ZoomValueBoss);

        };

        _Player.OnSlowMotionStart += () =>
        {
            ON_GravityChange(_StartRadius, _EndRadius, _TransitionDurationBoss);
        };

        _Player.OnSlowMotionEnd += () =>
        {
            Singleton<CameraManager>.Instance.LaunchZoomLerp(CameraManager.ELerpType.Default, _BossEndZoomDuration, Singleton<CameraManager>.Instance.StartZoom);
        };

        _Player.OnSlowMotionEnd += () =>
        {
            ON_GravityChange(_EndRadius, _StartRadius, _TransitionDuration);
        };

        _Player.PlayerGravityModeRef.OnGravityInverse += (() =>
        {
            ON_GravityChange(_StartRadius, _EndRadius, _TransitionDuration);
        });

        _Player.PlayerGravityModeRef.OnGravityNormal += (() =>
        {
            ON_GravityChange(_EndRadius, _StartRadius, _TransitionDuration);
        });

        PersistentSingleton<EventManager>.Instance.AddListener(EventType.OnRespawn, ON_PlayerRespawn);
    }
    private void OnDestroy()
    {
        CancelInvoke();

        if (_Player is not null)
        {
            _Player.OnPlayerDead -= ON_PlayerDead;

            if (_Player.PlayerGravityModeRef is not null)
            {

                _Player.OnSlowMotionStart -= () =>
                {
                    ON_GravityChange(_StartRadius, _EndRadius, _TransitionDurationBoss);
                };

                _Player.OnSlowMotionEnd -= () =>
                {
                    ON_GravityChange(_EndRadius, _StartRadius, _TransitionDuration);
                };

                _Player.OnSlowMotionEnd -= () =>
                {
                    Singleton<CameraManager>.Instance.LaunchZoomLerp(CameraManager.ELerpType.Default, _BossEndZoomDuration, Singleton<CameraManager>.Instance.StartZoom);
                };

                _Player.OnSlowMotionStart -= () =>
                {
                    Singleton<CameraManager>.Instance.LaunchZoomLerp(CameraManager.ELerpType.Default, _BossStartZoomDuration, _ZoomValueBoss);

                };

                _Player.PlayerGravityModeRef.OnGravityInverse -= ON_GravityInverseCamera;

                _Player.PlayerGravityModeRef.OnGravityInverse -= (() =>
                {
                    ON_GravityChange(_StartRadius, _EndRadius, _TransitionDuration);
                });

                _Player.PlayerGravityModeRef.OnGravityNormal -= (() =>
                {
                    ON_GravityChange(_EndRadius, _StartRadius, _TransitionDuration);
                });
            }
        }

        if (PersistentSingleton<EventManager>.Instance is not null)
        {
            PersistentSingleton<EventManager>.Instance.RemoveListener(EventType.OnRespawn, ON_PlayerRespawn);
        }
    }
    private void ON_PlayerRespawn()
    {
        // Clearing the flag re-arms death handling for the next life.
        _IsDeathPlayed = false;

        var lPlayerRespawnParticle = Instantiate(_PlayerRespawnParticle, _Player.transform.position, Quaternion.identity);

        Destroy(lPlayerRespawnParticle?.gameObject, 2f);

        // The white burst is parented to the first one, so it moves with it and is destroyed with
        // it.
        var lPlayerRespawnParticleWhite = Instantiate(_PlayerRespawnParticleWhite, _Player.transform.position, Quaternion.identity, lPlayerRespawnParticle?.transform);

        Destroy(lPlayerRespawnParticleWhite?.gameObject, 2f);

        // Input comes back after 0.9 s of real time, so a reduced time scale does not stretch the
        // wait.
        StartCoroutine(InputRespawn());
    }

    private IEnumerator InputRespawn()
    {
        yield return new WaitForSecondsRealtime(0.9f);
        Singleton<GameManager>.Instance.isInputAllowed = true;
    }

    private void ON_GravityInverseCamera()
    {
        // Explosion particles appear only when there is no CurrentRb or it is more than 10 units
        // from the player.
        if (_PlayerCollision.CurrentRb != null)
        {
            if (Vector2.Distance(_Player.transform.position, _PlayerCollision.CurrentRb.transform.position) > 10f)
            {
                var lGravityExplosionParticles = Instantiate(_GravityExplosionParticles, _Player.transform.position, Quaternion.identity);

                Destroy(lGravityExplosionParticles?.gameObject, 2f);
            }
        }
        else
        {
            var lGravityExplosionParticles = Instantiate(_GravityExplosionParticles, _Player.transform.position, Quaternion.identity);

            Destroy(lGravityExplosionParticles?.gameObject, 2f);
        }

        // With the defaults, 0.5 times 0.5 gives a 0.25 s zoom in, and SlowMoCoroutine uses the
        // same duration to zoom back out.
        float adjustedZoomDuration = _BaseZoomDuration * _SlowMoDuration;

        Singleton<CameraManager>.Instance.LaunchZoomLerp(CameraManager.ELerpType.Default, adjustedZoomDuration, _ZoomValue);

        StartCoroutine(Singleton<GameManager>.Instance.DesimulateCloseRagdollsForAMoment(_SlowMoDuration, 40f));

        StartCoroutine(SlowMoCoroutine(_SlowMoDuration, adjustedZoomDuration));
    }
    private void ON_GravityChange(float pFrom, float pTo, float pDuration)
    {
        if (Singleton<Vignette>.Instance is not null)
        {
            if (_SacrificeCoroutine is not null)
            {
                StopCoroutine(_SacrificeCoroutine);
            }

            // Only one transition runs at a time: a new event stops the old one mid-ease and
            // starts from pFrom, not from the current radius.
            this._SacrificeCoroutine = StartCoroutine(TransitionVignette(pFrom, pTo, pDuration));
        }
    }

    public IEnumerator TransitionVignette(float pFrom, float pTo, float pDuration)
    {
        float elapsedTime = 0;

        while (elapsedTime < pDuration)
        {
            // Time.deltaTime is scaled, so under a 0.2 time scale a 0.5 s transition takes 2.5 s
            // of real time.
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / pDuration;
            Singleton<Vignette>.Instance.radius = Easing.EaseInCubic(pFrom, pTo, t);
            yield return null;
        }

        // Pins the end value, since the last step can leave t above 1. With a zero duration the
        // loop never runs and the radius jumps here.
        Singleton<Vignette>.Instance.radius = pTo;
        _SacrificeCoroutine = null;

        // The looping gravity particles follow the state read at the end of the transition, not
        // the one that started it.
        if (_Player.PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Normal)
        {
            _GravityModeParticles.Stop();
        }
        else
        {
            _GravityModeParticles.Play();
        }   
    }

    private IEnumerator SlowMoCoroutine(float pSlowMoDuration, float pAdjustedZoomDuration)
    {
        Time.timeScale = _SlowMoScale;

        // Scaling the fixed step with the time scale keeps physics steps per real second the same:
        // 0.02 times 0.2 is 0.004.
        Time.fixedDeltaTime = 0.02f * Time.timeScale;

        yield return new WaitForSecondsRealtime(pSlowMoDuration);

        // A death meanwhile keeps its time stop, and its own coroutine gives time back.
        if (!_IsDeathPlayed)
        {
            Time.timeScale = 1f;

            Time.fixedDeltaTime = 0.02f;
        }

        Singleton<CameraManager>.Instance.LaunchZoomLerp(CameraManager.ELerpType.Default, pAdjustedZoomDuration, Singleton<CameraManager>.Instance.StartZoom);
    }

    private void ON_PlayerDead()
    {
        if (_IsDeathPlayed) return;

        _IsRespawnOnce = false;

        _IsDeathPlayed = true;

        // The jump death animation is used only when the player dies in jump mode.
        if (_Player.DoAction == _Player.DoActionJumping)
        {
            PlayerAnimator.ChangeAnimationState("PlayerDeathJumpAnimation");
        }
        else
        {
            PlayerAnimator.ChangeAnimationState("PlayerDeathAnimation");
        }

        StartCoroutine(PlayerDeathCoroutine(1.2f));

        Singleton<CameraManager>.Instance.LaunchScreenShake(_PlayerDeathScreenShakeCurve, _IntensityDeathScreenShake, _DurationDeathScreenShake);

        var lPlayerDeathParticle = Instantiate(_PlayerDeathParticle, _Player.transform.position, Quaternion.identity);

        Destroy(lPlayerDeathParticle?.gameObject, 2f);

        var lPlayerDeathExplosionParticle = Instantiate(_PlayerDeathExplosionParticle, _Player.transform.position, Quaternion.identity);

        Destroy(lPlayerDeathExplosionParticle?.gameObject, 2f);
    }

    private IEnumerator PlayerDeathCoroutine(float pTimeStopDuration)
    {
        // A time scale of 0 freezes the scene and scales the fixed step to 0 as well. The wait
        // uses real time, so it still ends after 1.2 s.
        Time.timeScale = 0;

        Time.fixedDeltaTime = 0.02f * Time.timeScale;

        yield return new WaitForSecondsRealtime(pTimeStopDuration);

        Time.timeScale = 1;

        Time.fixedDeltaTime = 0.02f;

        // OnRespawn is raised through EventManager, which also reaches ON_PlayerRespawn in this
        // class.
        if (!_IsRespawnOnce)
        {
            _IsRespawnOnce = true;

            PersistentSingleton<EventManager>.Instance.TriggerEvent(EventType.OnRespawn);
        }
    }
}
