/*
 * Runs the player's movement as a state machine that advances on physics steps. Each FixedUpdate
 * reads input, handles jump requests, lets PlayerMove apply motion, and then calls DoAction, which
 * holds the current state's per-step method: idle, run, jumping, falling or wall slide. SetMode
 * methods do one-time entry work (clips, counters, timers) and then assign the matching DoAction
 * method. They are often called from inside a DoAction method, so the new state runs from the next
 * step. The gravity direction decides which surface counts as ground and the sign of jump and fall
 * speeds.
 */
using System;
using BelveNo.Utils;
using UnityEngine;
using static AndroidButtonsHandler;

public class Player : BelveNo.Utils.Singleton<Player>
{
    [HideInInspector] public float wallJumpNoControlAmount = 2f;
    public PlayerConfig Config;
    public PlayerGravityMode PlayerGravityModeRef;

    [SerializeField] private PlayerMove _PlayerMove;
    [SerializeField] public PlayerCollision _PlayerCollision;
    [SerializeField] private ParticleSystem _PlayerWalkParticle;
    [SerializeField] private ParticleSystem _PlayerJumpParticle;
    [SerializeField] private Transform _Offset;
    private float _walkParticleDelay = 0.04f;
    private float _walkParticleTimer = 0f;

    /// <summary>
    /// Jumps used since last standing on a surface. SetModeIdle resets it, Jump raises it, and
    /// JumpInput compares it with Config.JumpMax.
    /// </summary>
    [HideInInspector] public int jumpCount;
    [HideInInspector] public Vector3 velocity;
    [HideInInspector] public Vector3 platformVelocity;
    [HideInInspector] public float hMagnitude;
    [HideInInspector] public float hDirection;
    [HideInInspector] public bool isNotPressingJump;
    [HideInInspector] public float wallJumpNoControlTimer;
    [HideInInspector] public float wallJumpFromFloorTimer;
    [HideInInspector] public bool isOnMovingPlatform;

    public Action DoAction;
    public Action OnSlowMotionStart;
    public Action OnSlowMotionEnd;
    public static event Action OnRoofTouched;
    public static event Action OnFloorTouched;
    public Action OnPlayerDead;

    [HideInInspector] public bool IsMoving { get => !(inputValue.x == 0f); }
    public Vector2 inputValue;

    /// <summary>
    /// Grace time after walking off a surface. During it jumpCount stays 0, so a late jump still
    /// counts as the ground jump.
    /// </summary>
    private float _CoyoteTimer = 0f;
    /// <summary>
    /// While this is positive and the player is grounded, JumpInput jumps without a new press.
    /// </summary>
    private float _JumpBufferTimer = 0f;
    private bool _IsJumpKeyDown;
    private bool _IsStepRun;

    protected override void Awake()
    {
        base.Awake();
        // The first physics step runs the idle entry work, which then installs DoActionIdle.
        DoAction = SetModeIdle;
    }

    void Start()
    {
        AndroidButtonsHandler.currentAndroidHandler.OnAndroidGravityButtonPressed += PlayerGravityModeRef.GravityStateChanger;
        InputManager.Instance.OnGravityInput += PlayerGravityModeRef.GravityStateChanger;
    }
    void Update()
    {
        // A press on a rendered frame that ran no physics step is kept for the next step, which
        // would miss the key-down; one while time is stopped is dropped.
        if (Input.GetKeyDown(KeyCode.Space) && !_IsStepRun && Time.timeScale > 0) _IsJumpKeyDown = true;
        _IsStepRun = false;
    }
    void FixedUpdate()
    {
        _IsStepRun = true;
        // While input is blocked, no movement or state update runs at all, and a kept press is dropped.
        if (!Managers.GameManager.Instance.isInputAllowed) { _IsJumpKeyDown = false; return; }
        inputValue = new(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        JumpInput();
        _IsJumpKeyDown = false;
        // The Horizontal axis value is replaced here by the joystick value before any movement
        // code reads inputValue.x.
        inputValue.x = currentAndroidHandler.joystickInput;
        _PlayerMove.Move();
        _PlayerMove.MoveOnPlateform();
        // The state step runs after PlayerMove has applied this step's motion.
        DoAction();
    }

    public void SetModeIdle()
    {
        velocity.y = 0;
        if (_PlayerCollision.IsGrounded && jumpCount > 0)
        {
            jumpCount = 0;
        }
        else if (PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Inverse && _PlayerCollision.CheckUp(_PlayerCollision.groundDetectionRange, _PlayerCollision.groundLayers) == false && jumpCount > 0)
        {
            jumpCount = 0;
        }
        if (IsMoving == false && _PlayerCollision.CheckDown(_PlayerCollision.groundDetectionRange, _PlayerCollision.groundLayers))
        {
            PlayerAnimator.ChangeAnimationState("PlayerIdleAnimation");
        }
        DoAction = DoActionIdle;
    }
    void DoActionIdle()
    {
        if (_PlayerCollision.IsWallAhead && IsMoving && _PlayerCollision.SlopeAngle == 0f)
        {
            PlayerAnimator.ChangeAnimationState("PlayerPushAnimation");
        }
        else if ((_PlayerCollision.IsWallAhead == false && _PlayerCollision.CheckDown(_PlayerCollision.groundDetectionRange, _PlayerCollision.groundLayers)) || IsMoving == false)
        {
            PlayerAnimator.ChangeAnimationState("PlayerIdleAnimation");
        }
        // SetModeRun only swaps DoAction, so the checks below still run this step, and a later
        // assignment to falling wins over run.
        if (IsMoving)
        {
            SetModeRun();
        }

        if (PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Inverse)
        {
            if (_PlayerCollision.CheckUp(_PlayerCollision.groundDetectionRange, _PlayerCollision.groundLayers))
            {
                _CoyoteTimer = Config.CoyoteDuration;
                SetModeFalling();
            }
        }
        else
        {
            if (_PlayerCollision.IsGrounded == false)
            {
                // Leaving the surface without a jump starts coyote time.
                _CoyoteTimer = Config.CoyoteDuration;
                SetModeFalling();
            }
        }
        _PlayerMove.HorizontalMove(Config.Speed, Config.Acceleration, Config.TurnSpeed, Config.Deceleration);
    }
    void SetModeRun()
    {
        PlayerAnimator.ChangeAnimationState("PlayerRunAnimation");
        DoAction = DoActionRun;
    }
    void DoActionRun()
    {
        PlayerAnimator.ChangeAnimationState(_PlayerCollision.IsWallAhead && IsMoving && _PlayerCollision.SlopeAngle == 0f ? "PlayerPushAnimation" : "PlayerRunAnimation");

        // If a physics step is 0.02 s, a 0.04 s delay spawns dust about every third step. The dust
        // drifts away from the facing side (x of -5 when localScale.x is positive) and gets a
        // gravity modifier of -3 under normal gravity and 3 when inverted.
        if (_walkParticleTimer <= 0f)
        {
            float xDirOffet = Mathf.Sign(transform.localScale.x) == 1 ? -5f : 5f;
            ParticleSystem walkParticle = Instantiate(_PlayerWalkParticle, _Offset.transform.position, Quaternion.identity);
            ParticleSystem.MainModule walkParticleMainModule = walkParticle.main;
            walkParticleMainModule.gravityModifier = PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Normal ? -3f : 3;
            ParticleSystem.VelocityOverLifetimeModule walkParticleVelocityOverLifetimeModule = walkParticle.velocityOverLifetime;
            walkParticleVelocityOverLifetimeModule.enabled = true;
            walkParticleVelocityOverLifetimeModule.x = new(xDirOffet);
            _walkParticleTimer = _walkParticleDelay;
        }
        else
        {
            _walkParticleTimer -= Time.deltaTime;
        }

        if (!IsMoving)
        {
            // Running returns to idle only when the player stands on the surface for the current
            // gravity; a missing surface is handled below as a fall.
            if (PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Inverse ? !_PlayerCollision.CheckUp(_PlayerCollision.groundDetectionRange, _PlayerCollision.groundLayers) : _PlayerCollision.IsGrounded)
            {
                SetModeIdle();
            }
        }
        if (PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Inverse)
        {
            if (_PlayerCollision.CheckUp(_PlayerCollision.groundDetectionRange, _PlayerCollision.groundLayers))
            {
                _CoyoteTimer = Config.CoyoteDuration;
                SetModeFalling();
            }
        }
        else
        {
            if (_PlayerCollision.IsGrounded == false)
            {
                _CoyoteTimer = Config.CoyoteDuration;
                SetModeFalling();
            }
        }
        _PlayerMove.HorizontalMove(Config.Speed, Config.Acceleration, Config.TurnSpeed, Config.Deceleration);
        BelveNo.Utils.Singleton<SoundManager>.Instance.PlayOneShot(BelveNo.Utils.Singleton<SoundManager>.Instance.footstepsPlayer, transform.position, 0.35f);
    }
    public void SetModeJumping()
    {
        // Drops any vertical speed that points against the jump direction. After Jump, JumpForce
        // already points the right way, so it is kept.
        velocity.y = PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Normal ? Mathf.Max(velocity.y, 0) : Mathf.Min(velocity.y, 0);

        // Jumping while a platform is beside the player on either side arms
        // wallJumpFromFloorTimer, which DoActionJumping counts down.
        if (_PlayerCollision.IsGrounded)
        {
            if (_PlayerCollision.CheckCollision(Vector3.right, _PlayerCollision.platformLayer, _PlayerCollision.ScaledRaycastOffset) ||
                _PlayerCollision.CheckCollision(Vector3.left, _PlayerCollision.platformLayer, _PlayerCollision.ScaledRaycastOffset))
            {
                wallJumpFromFloorTimer = Config.WallJumpFromFloorAmount;
            }
        }

        // Jump raises jumpCount before calling this, so 1 means the ground or coyote jump and any
        // higher count means an air jump.
        if (jumpCount == 1)
        {
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.jump, transform.position);
            PlayerAnimator.ChangeAnimationState("PlayerJumpingAnimation");
        }
        else
        {
            PlayerAnimator.ChangeAnimationState("PlayerDoubleJumpAnimation");
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.doubleJump, transform.position);
            if (Managers.BossManager.Instance != null)
            {
                // Returning here also skips the DoActionJumping assignment below, so the previous
                // state keeps running.
                if (Managers.BossManager.Instance._SpikeStuck) return;
            }
            PersistentSingleton<EventManager>.Instance.TriggerEvent(EventType.OnDoubleJump);
        }
        DoAction = DoActionJumping;
    }
    public void DoActionJumping()
    {
        _PlayerMove.VerticalMove(Config.GravityForce);
        if (wallJumpFromFloorTimer >= 0)
        {
            wallJumpFromFloorTimer -= Time.deltaTime;
        }
        // The jump becomes a fall once vertical speed turns negative, or positive in inverse
        // gravity, where a jump's speed starts negative.
        if (Mathf.Sign(velocity.y) == -1 && PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Normal)
        {
            SetModeFalling();
        }
        else
        {
            if (PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Inverse && Mathf.Sign(velocity.y) == 1)
            {
                SetModeFalling();
            }
        }
        _PlayerMove.HorizontalMove(Config.AirSpeed, Config.AirAcceleration, Config.AirTurnSpeed, Config.AirDeceleration);
    }
    public void SetModeFalling()
    {
        // Only a walk-off with no jump used gets coyote time.
        if (jumpCount == 0)
        {
            _CoyoteTimer = Config.CoyoteDuration;
        }
        // A jump clip keeps playing into the fall; the falling clip starts only when neither jump
        // clip is active and a surface check passes.
        if ((PlayerAnimator.currentState != "PlayerDoubleJumpAnimation" && PlayerAnimator.currentState != "PlayerJumpingAnimation") && _PlayerCollision.CheckDown(_PlayerCollision.groundDetectionRange, _PlayerCollision.groundLayers))
        {
            PlayerAnimator.ChangeAnimationState("PlayerFallingAnimation");
        }
        else if ((PlayerAnimator.currentState != "PlayerDoubleJumpAnimation" && PlayerAnimator.currentState != "PlayerJumpingAnimation") && _PlayerCollision.CheckUp(_PlayerCollision.groundDetectionRange, _PlayerCollision.groundLayers))
        {
            PlayerAnimator.ChangeAnimationState("PlayerFallingAnimation");
        }
        DoAction = DoActionFalling;
    }
    void DoActionFalling()
    {
        _CoyoteTimer -= Time.deltaTime;
        if (_CoyoteTimer < 0)
        {
            // When coyote time runs out, the ground jump counts as used; with JumpMax 2, one air
            // jump is then left.
            jumpCount = Mathf.Max(jumpCount, 1);
        }
        _PlayerMove.VerticalMove(Config.GravityForce);
        if (PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Inverse)
        {
            // In inverse gravity, falling speed is positive, so the player lands only while moving
            // toward the ceiling or standing still.
            if (_PlayerCollision.CheckUp(_PlayerCollision.groundDetectionRange, _PlayerCollision.groundLayers) == false && velocity.y >= 0)
            {
                SetModeIdle();
                OnRoofTouched?.Invoke();
            }
        }
        else
        {
            if (_PlayerCollision.IsGrounded && !_PlayerCollision.CheckDown(_PlayerCollision.groundDetectionRange, _PlayerCollision.groundLayers))
            {
                OnFloorTouched?.Invoke();
                SetModeIdle();
            }
        }

        _PlayerMove.HorizontalMove(Config.AirSpeed, Config.AirAcceleration, Config.AirTurnSpeed, Config.AirDeceleration);
    }
    public void SetModeWallSlide()
    {
        // In inverse gravity this goes straight to DoActionFalling, without SetModeFalling's entry
        // work. Otherwise a one-shot step plays the wall-slide clip and then installs
        // DoActionWallSlide.
        DoAction = PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Inverse ? DoActionFalling : () =>
        {
            PlayerAnimator.ChangeAnimationState("PlayerWallSlideAnimation");
            DoAction = DoActionWallSlide;
        };
    }
    public void DoActionWallSlide()
    {
        // A fixed slide speed replaces gravity on every step.
        velocity.y = -Config.WallGravity;
        if (_PlayerCollision.IsGrounded)
        {
            SetModeIdle();
        }
        _PlayerMove.HorizontalMove(Config.AirSpeed, Config.Acceleration, Config.TurnSpeed, Config.Deceleration);
    }

    public void JumpInput()
    {
        // A JumpMax of zero or less turns jumping off and leaves the buffer timer untouched.
        if (Config.JumpMax <= 0) return;
        _JumpBufferTimer -= Time.deltaTime;
        // Four things can trigger a jump: a key-down seen in this step, a press kept from a frame
        // without a step, the Android button, or a buffered press once grounded.
        if (Input.GetKeyDown(KeyCode.Space) || _IsJumpKeyDown || currentAndroidHandler.isJumpButtonJustPressed || (_PlayerCollision.IsGrounded && _JumpBufferTimer > 0))
        {
            if (jumpCount < Config.JumpMax)
            {
                // Comparing delegates shows whether the player is wall sliding; if so, the jump
                // pushes away from the side being touched.
                if (DoAction == DoActionWallSlide)
                {
                    hDirection = -_PlayerCollision.collision.x;
                    hMagnitude = Config.WallJumpStrength;
                    wallJumpNoControlTimer = Config.WallJumpNoControlDuration;
                }
                Instantiate(_PlayerJumpParticle, _Offset.transform.position, Quaternion.identity);

                Jump();
            }
            else
            {
                // With no jumps left, the press is stored for JumpBufferDuration. Landing resets
                // jumpCount in SetModeIdle, so the buffered jump fires on a later step if it is
                // still within that time.
                _JumpBufferTimer = Config.JumpBufferDuration;
            }
        }
    }
    public void Jump()
    {
        jumpCount++;
        _JumpBufferTimer = 0;
        isNotPressingJump = false;
        // Jump speed points up under normal gravity and down under inverse gravity.
        velocity.y = PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Normal ? Config.JumpForce : -Config.JumpForce;
        SetModeJumping();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Each unsubscription is skipped when its source is already gone.
        if (AndroidButtonsHandler.currentAndroidHandler is not null) AndroidButtonsHandler.currentAndroidHandler.OnAndroidGravityButtonPressed -= PlayerGravityModeRef.GravityStateChanger;
        if (BelveNo.Utils.Singleton<InputManager>.Instance is not null) BelveNo.Utils.Singleton<InputManager>.Instance.OnGravityInput -= PlayerGravityModeRef.GravityStateChanger;
    }
}
