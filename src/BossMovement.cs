/*
 * Runs the boss as a state machine: Update calls whatever delegate BossMovementAction holds, and
 * each timed phase runs as a coroutine that sets that delegate to an empty lambda while it moves
 * the boss. The phases chain in a loop: a zigzag entrance, a three-orbit spiral approach around
 * the player, a few seconds of roaming beside the player, visits to random points inside an area
 * sprite, then a glide back that restarts the spiral. Most phases multiply their time step by
 * _movementTimeScale, so StopBossMovementFor can freeze them. ResetBoss and EnterInjuredState stop
 * every coroutine and bring the boss to the _Model pose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using BelveNo.Utils;
using Managers;
using UnityEngine;
using Random = UnityEngine.Random;

public class BossMovement : Singleton<BossMovement>
{
    /// <summary>
    /// Sets the roam distance from the player and is the final radius of the spiral approach, which
    /// is then scaled by 0.1.
    /// </summary>
    public float desiredDistance = 1f;
    [SerializeField] SkinnedMeshRenderer _SkinnedMeshRenderer;
    [SerializeField] public Animator bossAnimator;


    /// <summary>
    /// VisitRandomPoints divides by _CurrentSpeed, which is redrawn from this range on every
    /// roaming frame.
    /// </summary>
    [SerializeField] float _MinMoveSpeed = 4f;
    [SerializeField] float _MaxMoveSpeed = 8f;
    /// <summary>
    /// Pose the boss returns to on reset and, tilted, when injured.
    /// </summary>
    [SerializeField] Transform _Model;
    /// <summary>
    /// Spawn point of the death particle.
    /// </summary>
    [SerializeField] Transform _Offset;
    /// <summary>
    /// The bounds of this sprite give the XY rectangle that random visit points are drawn from.
    /// </summary>
    [SerializeField] SpriteRenderer areaSpriteRenderer;
    public ParticleSystem _HitParticle;
    public ParticleSystem _HitParticleDeathOne;

    Transform playerTransform;
    
    public HitFlash _HitFlash;

    float _CurrentSpeed = 0;
    /// <summary>
    /// Start sets this through SetmodeVoid before the first Update, so Update has a mode to call
    /// from the first frame on.
    /// </summary>
    public Action BossMovementAction;

    /// <summary>
    /// Limits for the random sideways and vertical offsets applied to the roam target.
    /// </summary>
    [Header("Boss Position Offsets")]
    [SerializeField] private float lateralMinOffset = -1.5f;
    [SerializeField] private float lateralMaxOffset = 1.5f;
    [SerializeField] private float verticalMinOffset = -1f;
    [SerializeField] private float verticalMaxOffset = 1f;
    /// <summary>
    /// Time before the roam offsets are redrawn: 2 to 3 s after Start or SetmodeVoid, then 0.5 to
    /// 1.5 s on each later redraw.
    /// </summary>
    private float movementOffsetDuration = 2f;
    private float movementOffsetTimer = 0f;
    private float currentLateralOffset;
    private float currentVerticalOffset;

    /// <summary>
    /// Multiplier on the time step of the movement phases: 0 freezes them and 1 runs them at normal
    /// speed.
    /// </summary>
    public float _movementTimeScale = 1;

    /// <summary>
    /// Needs the Player singleton to exist already, because later phases read its transform without
    /// checking it.
    /// </summary>
    void Start()
    {
        _OriginiPos = transform.position;
        _OriginalAnimatorSpeed = bossAnimator.speed;
        _OriginalZ = transform.position.z;
        playerTransform = Singleton<Player>.Instance.transform;
        SetmodeVoid();
        
        currentLateralOffset = Random.Range(lateralMinOffset, lateralMaxOffset);
        currentVerticalOffset = Random.Range(verticalMinOffset, verticalMaxOffset);
        movementOffsetDuration = Random.Range(2f, 3f);

    }

    void Update()
    {
        // Modes are switched by assigning the delegate rather than by flags, so only one mode runs
        // each frame.
        BossMovementAction.Invoke();
    }

    /// <summary>
    /// Idles the boss and draws fresh offsets and a fresh timer for the next roam.
    /// </summary>
    public void SetmodeVoid()
    {
        BossMovementAction = VoidMode;
        movementOffsetTimer = 0f;
        currentLateralOffset = Random.Range(lateralMinOffset, lateralMaxOffset);
        currentVerticalOffset = Random.Range(verticalMinOffset, verticalMaxOffset);
        movementOffsetDuration = Random.Range(2f, 3f);
    }
    
    /// <summary>
    /// Death sequence: after a short delay it starts the vignette, the sound and the effects, halts
    /// the path, freezes the boss and ends the level 5 s later.
    /// </summary>
    public void DeathBoss()
    {
        StartCoroutine(DeathBossAfter());
    }
    private IEnumerator DeathBossAfter()
    {
        yield return new WaitForSecondsRealtime(0.3f);
        StartCoroutine(TransitionVignette(1f,0.4f, 2f));
        Singleton<Managers.BossManager>.Instance.PlayDeathAnim();
        RuntimeManager.StudioSystem.setParameterByName(Singleton<SoundManager>.Instance.ParamaterBoss,4f);
        Singleton<SoundManager>.Instance.PlayOneShot(Singleton<SoundManager>.Instance.VoiceBossDeath);
        Singleton<Managers.BossManager>.Instance.HitSFX();
        Singleton<BezierFollow>.Instance.StopEverything();
        _HitFlash.Flash();
        // Five seconds matches the wait in DestroyReal, so the boss stays frozen until its model
        // is hidden.
        StopBossMovementFor(5f);
        StartCoroutine(DestroyReal());
        Instantiate(_HitParticleDeathOne, _Offset.transform.position, Quaternion.identity);

    }
    
    /// <summary>
    /// Eases the Vignette radius with a cubic ease-in in unscaled time. For example, going from 1
    /// to 0.4 over 2 s, the radius is still about 0.93 at 1 s, because the ease is slow at the
    /// start.
    /// </summary>
    public IEnumerator TransitionVignette(float pFrom, float pTo, float pDuration)
    {
       

        float lElapsedTime = 0f;

        while (lElapsedTime < pDuration)
        {
            lElapsedTime += Time.unscaledDeltaTime;
            float t = lElapsedTime / pDuration;
            Singleton<Vignette>.Instance.radius = Easing.EaseInCubic(pFrom, pTo, t);
            yield return null;
        }

        // The last step can push t past 1, so the exact end value is set.
        Singleton<Vignette>.Instance.radius = pTo;
    }

    /// <summary>
    /// Uses scaled seconds, then hides the first child and raises OnWin.
    /// </summary>
    protected IEnumerator DestroyReal()
    {
        yield return new WaitForSeconds(5);
        gameObject.transform.GetChild(0).gameObject.SetActive(false);

        EventManager.Instance.TriggerEvent(EventType.OnWin);
    }

    public void VoidMode(){}

    /// <summary>
    /// The first call starts the entrance only once, because _IsStartFightRunning stays true. Calls
    /// made while the entrance runs do nothing. Once _IsBossStarted is set, each call starts a new
    /// spiral approach, which is how the glide back at the end of the visit phase loops the cycle.
    /// </summary>
    public void SetRoamAroundPlayerMode()
    {
        if (!_IsBossStarted)
        {
            if (_IsStartFightRunning == false)
            {
                _IsStartFightRunning = true;
                StartCoroutine(StartFight(2f));
            }
        }
        else
        {
            BossMovementAction = ()=> { };
            StartCoroutine(RotateAndApproachPlayer());
        }
        
    }
    
    /// <summary>
    /// Moves the boss in a straight line to _PositionToReach with a sideways sine swing that dies
    /// away. With frequency 12 the offset sin(12πt)·8·(1−t) peaks at t = 1/24 at about 7.67 units
    /// and is back at zero when t = 0.5.
    /// </summary>
    private IEnumerator StartFight(float lerpDuration)
    {
        float elapsed = 0f;
        Vector3 startPosition = transform.position;
        Vector3 targetPosition = _PositionToReach.position;
        float amplitude = 8f;   // hauteur max du mouvement (latéral)
        float frequency = 12f;  // 6 allers-retours

        Vector3 forward = (targetPosition - startPosition).normalized;
        // Horizontal axis at right angles to the path, along which the swing is applied.
        Vector3 perpendicular = Vector3.Cross(Vector3.up, forward);

        while (elapsed < lerpDuration)
        {
            // Scaled time times _movementTimeScale, so the entrance pauses both with the game's
            // time scale and while the boss is frozen.
            elapsed += Time.deltaTime * _movementTimeScale;
            float t = Mathf.Clamp01(elapsed / lerpDuration);

            // Interpolation linéaire de la position principale
            Vector3 basePosition = Vector3.Lerp(startPosition, targetPosition, t);

            // Ajout du zigzag latéral (amortissement vers la fin)
            float offset = Mathf.Sin(t * Mathf.PI * frequency) * amplitude * (1f - t);

            Vector3 zigzag = perpendicular * offset;
            transform.position = basePosition + zigzag;

            yield return null;
        }

        transform.position = targetPosition;
        // From here on, SetRoamAroundPlayerMode starts the spiral instead of the entrance.
        _IsBossStarted = true;
        
        float rotationTransitionDuration = 1f;
        float rotElapsed = 0f;
        Quaternion startRot = transform.rotation;
        // The facing is worked out once from the player's position at this moment, not followed
        // during the turn.
        Quaternion targetRot = Quaternion.LookRotation(playerTransform.position - transform.position);

        while (rotElapsed < rotationTransitionDuration)
        {
            rotElapsed += Time.deltaTime * _movementTimeScale;
            float t = Mathf.Clamp01(rotElapsed / rotationTransitionDuration);
            transform.rotation = Quaternion.Slerp(startRot, targetRot, t);
            yield return null;
        }


        // An empty mode keeps Update from moving the boss while the spiral coroutine does.
        BossMovementAction = ()=> { };
        StartCoroutine(RotateAndApproachPlayer());
    }

    /// <summary>
    /// Over 5.5 unscaled seconds the angle sweeps 6π, three orbits on XZ around the player. The
    /// boss chases a circle point whose radius is one tenth of a distance lerped from its start
    /// distance to desiredDistance. For example, with a start distance of 20 and desiredDistance 1,
    /// the circle radius at t = 0.5 is about (10.5 − 0.9)·0.1 ≈ 0.96.
    /// </summary>
    IEnumerator RotateAndApproachPlayer()
    {
        float startRadius = Vector3.Distance(transform.position, playerTransform.position);
        float targetRadius = desiredDistance;
        float targetAnimatorSpeed = _OriginalAnimatorSpeed * 2;
        float duration = 5.5f;
        float elapsed = 0f;

        Vector3 flatDirection = transform.position - playerTransform.position;
        flatDirection.y = 0;

        float initialAngle = Mathf.Atan2(flatDirection.z, flatDirection.x);
        float totalAngle = 6 * Mathf.PI;
        
        float currentRandomX = Random.Range(-45f, 45f);
        float currentRandomZ = Random.Range(-45f, 45f);
        float nextRandomX = Random.Range(-45f, 45f);
        float nextRandomZ = Random.Range(-45f, 45f);
        float halfTurnAngle = Mathf.PI;
        float lastHalfTurnAngle = initialAngle;


        while (elapsed < duration)
        {
            elapsed += Time.unscaledDeltaTime * _movementTimeScale;
            float t = Mathf.Clamp01(elapsed / duration);

            float angle = initialAngle + totalAngle * t;

            float noise = Mathf.PerlinNoise(elapsed * 0.5f, 0f) * 0.1f;
            // The noise is about 0 to 0.1, so (noise − 0.5)·2 is about −1 to −0.8 and always pulls
            // the radius in slightly.
            float radius = Mathf.Lerp(startRadius, targetRadius, t) + (noise - 0.5f) * 2f;
            
            // Swings the orbit angle by up to about ±π/8 so the circle wobbles.
            float angleOffset = (Mathf.PerlinNoise(0f, elapsed * 0.5f) - 0.5f) * Mathf.PI / 4f;
            
            // The animation speeds up to double its normal rate by the end of the spiral.
            bossAnimator.speed = Mathf.Lerp(_OriginalAnimatorSpeed, targetAnimatorSpeed, t);

            Vector3 circlePos = playerTransform.position + new Vector3(
                Mathf.Cos(angle + angleOffset),
                0,
                Mathf.Sin(angle + angleOffset)
            ) * radius * 0.1f;
            
            circlePos.y = transform.position.y;

            float smoothSpeed = 5f;
            // This chases the point exponentially instead of snapping to it, at about 5·dt of the
            // remaining gap per frame.
            transform.position = Vector3.Lerp(transform.position, circlePos, Time.unscaledDeltaTime * smoothSpeed * _movementTimeScale);
            
            Vector3 dir = playerTransform.position - transform.position;
            if (dir != Vector3.zero)
            {
                Quaternion look = Quaternion.LookRotation(dir);
                float dynamicRotationSpeed = Mathf.Lerp(2f, 8f, Mathf.PerlinNoise(elapsed * 0.5f, 1f));
                transform.rotation = Quaternion.Slerp(transform.rotation, look, dynamicRotationSpeed * Time.unscaledDeltaTime * _movementTimeScale);
            }
            
            // Every half turn (π of sweep) the current tilt target becomes the start and a new
            // random tilt in ±45° is drawn. Six half turns over 5.5 s give a new target about
            // every 0.92 s.
            float rollAngle = angle - lastHalfTurnAngle;

            if (rollAngle >= halfTurnAngle)
            {
                currentRandomX = nextRandomX;
                currentRandomZ = nextRandomZ;
                nextRandomX = Random.Range(-45f, 45f);
                nextRandomZ = Random.Range(-45f, 45f);
                lastHalfTurnAngle += halfTurnAngle;
                rollAngle = angle - lastHalfTurnAngle;
            }

            // t entre 0 et 1 pour la moitié de tour actuelle
            float t1 = Mathf.Clamp01(rollAngle / halfTurnAngle);

            float rotX = Mathf.Lerp(currentRandomX, nextRandomX, t1);
            float rotZ = Mathf.Lerp(currentRandomZ, nextRandomZ, t1);
            Vector3 currentRotation = transform.rotation.eulerAngles;
            // This replaces the rotation set above, keeping only its yaw, so X and Z come solely
            // from the random tilt.
            Quaternion flatRotation = Quaternion.Euler(rotX, currentRotation.y, rotZ);
            
            transform.rotation = flatRotation;
            
            yield return null;
        }

        // After the spiral the boss turns to a fixed yaw of 180° over 2 s.
        Quaternion finalRotation = Quaternion.Euler(0, 180, 0);
        float transitionDuration = 2f;
        float transitionElapsed = 0f;
        Quaternion startRotation = transform.rotation;

        while (transitionElapsed < transitionDuration)
        {
            transitionElapsed += Time.unscaledDeltaTime * _movementTimeScale;
            float t = Mathf.Clamp01(transitionElapsed / transitionDuration);
            transform.rotation = Quaternion.Slerp(startRotation, finalRotation, t);
            yield return null;
        }

        transform.rotation = finalRotation;
        
        Vector3 pos = transform.position;
        // Restores the depth recorded in Start, which the chase on XZ may have changed.
        pos.z = _OriginalZ;
        transform.position = pos;
        
        bossAnimator.speed = _OriginalAnimatorSpeed;
        
        // Hands over to roaming for a random 3 to 5 s before the next visit phase.
        BossMovementAction = RoamAroundPlayerMode;
        roamTimer = 0f;
        roamDuration = Random.Range(3f, 5f);
    }



    private float roamTimer = 0f;
    private float roamDuration = 0f;

    /// <summary>
    /// Roams each frame. When the timer runs out it empties the delegate first, so the visit
    /// coroutine is started only once.
    /// </summary>
    void RoamAroundPlayerMode()
    {
        if (playerTransform == null) return;

        // Déplacement relatif au joueur
        MoveBossRelativeToPlayer();

        roamTimer += Time.unscaledDeltaTime * _movementTimeScale;

        if (roamTimer >= roamDuration)
        {
            BossMovementAction = ()=> { };
            StartCoroutine(VisitRandomPoints());
        }
    }

    /// <summary>
    /// Chases a point desiredDistance from the player on the boss's side, shifted sideways by the
    /// lateral offset and set at the player's height plus the vertical offset. The lerp factor is
    /// dt, so each frame covers about dt of the remaining gap.
    /// </summary>
    void MoveBossRelativeToPlayer()
    {
        // MAJ du timer de variation des offsets
        movementOffsetTimer += Time.unscaledDeltaTime * _movementTimeScale;

        // Si le timer dépasse la durée définie → nouveaux offsets + nouvelle durée
        if (movementOffsetTimer >= movementOffsetDuration)
        {
            currentLateralOffset = Random.Range(lateralMinOffset, lateralMaxOffset);
            currentVerticalOffset = Random.Range(verticalMinOffset, verticalMaxOffset);
            movementOffsetDuration = Random.Range(0.5f, 1.5f);
            movementOffsetTimer = 0f;
        }

        // Direction boss → joueur (sur XZ)
        Vector3 flatDir = (transform.position - playerTransform.position);
        flatDir.y = 0;
        // The player's forward is used when the boss is straight above or below the player, where
        // the flat direction is zero.
        Vector3 directionToBoss = flatDir == Vector3.zero ? playerTransform.forward : flatDir.normalized;

        // Direction perpendiculaire (pour l'offset latéral)
        Vector3 lateralDirection = Vector3.Cross(Vector3.up, directionToBoss);

        // Position désirée avec offsets
        Vector3 targetPosition =
            playerTransform.position
            + (directionToBoss * desiredDistance)
            + (lateralDirection * currentLateralOffset);

        targetPosition.y = playerTransform.position.y + currentVerticalOffset;
        // Overwriting z keeps the boss in its own depth plane, so only the x part of the XZ
        // direction and offsets changes its position.
        targetPosition.z = transform.position.z; // garde le Z de départ

        // Mouvement
        _CurrentSpeed = Random.Range(_MinMoveSpeed, _MaxMoveSpeed);
        transform.position = Vector3.Lerp(
            transform.position,
            targetPosition,
            Time.unscaledDeltaTime * _movementTimeScale
        );

        // Rotation vers le joueur
        Vector3 lookDir = playerTransform.position - transform.position;
        // Only yaw is turned toward the player here, because height is ignored.
        lookDir.y = 0;
        if (lookDir != Vector3.zero)
        {
            Quaternion lookRotation = Quaternion.LookRotation(lookDir);
            transform.rotation = Quaternion.Slerp(
                transform.rotation,
                lookRotation,
                Time.unscaledDeltaTime * 5f * _movementTimeScale
            );
        }
    }
    
    /// <summary>
    /// Turns the mesh's half extents along the boss's right and up axes into pixel distances from
    /// its projected center. It returns zero when the boss has no children or no renderer.
    /// </summary>
    Vector2 GetMeshScreenMargins()
    {
        if (transform.childCount == 0)
           return Vector2.zero;
        if (_SkinnedMeshRenderer == null)
            return Vector2.zero;
        
        Vector3 centerScreenPos = Camera.main.WorldToScreenPoint(transform.position);

        Vector3 rightPos = transform.position + transform.right * _SkinnedMeshRenderer.bounds.extents.x;
        float targetOffsetRight = Mathf.Abs(Camera.main.WorldToScreenPoint(rightPos).x - centerScreenPos.x);

        Vector3 upPos = transform.position + transform.up * _SkinnedMeshRenderer.bounds.extents.y;
        float targetOffsetUp = Mathf.Abs(Camera.main.WorldToScreenPoint(upPos).y - centerScreenPos.y);

        return new Vector2(targetOffsetRight, targetOffsetUp);
    }

    #region VisitRandomPoints

    /// <summary>
    /// Visits 2 to 4 points, because the integer Random.Range excludes 5. Each point is random
    /// inside the sprite bounds at the current depth.
    /// </summary>
    IEnumerator VisitRandomPoints()
    {
        int lNPointsToVisit = Random.Range(2, 5);
        Bounds spriteBounds = areaSpriteRenderer.bounds;

        for (int i = 0; i < lNPointsToVisit; i++)
        {
            float randomX = Random.Range(spriteBounds.min.x, spriteBounds.max.x);
            float randomY = Random.Range(spriteBounds.min.y, spriteBounds.max.y);
            Vector3 lRndWrldPoint = new Vector3(randomX, randomY, transform.position.z);

            // Example: 12 units at speed 6 gives a 2 s trip.
            float travelTime = Vector3.Distance(transform.position, lRndWrldPoint) / _CurrentSpeed;

            float t = 0;
            Vector3 startPos = transform.position;
            Quaternion startRot = transform.rotation;

            // Lerp and Slerp clamp t to 1, so the boss reaches the point at t = 1 and holds there
            // for the last half of the loop, one extra second in the example above, before the 0.5
            // to 1.25 s pause.
            while (t < 1.5f)
            {
                t += Time.unscaledDeltaTime * _movementTimeScale / travelTime;
                transform.position = Vector3.Lerp(startPos, lRndWrldPoint, t);

                Quaternion targetRot = Quaternion.LookRotation(playerTransform.position - transform.position);
                transform.rotation = Quaternion.Slerp(startRot, targetRot, t);

                yield return null;
            }
            
            float lwaitTime = Random.Range(0.5f, 1.25f);
            yield return new WaitForSecondsRealtime(lwaitTime);
        }

        // The cycle carries on only after the glide back finishes.
        yield return StartCoroutine(SmoothTransitionToRoamMode());
    }

    /// <summary>
    /// Works out the roam target once with the same rule as MoveBossRelativeToPlayer, using the
    /// current offsets, so roaming would start without a jump. It then calls
    /// SetRoamAroundPlayerMode, which starts a new spiral because the fight has already begun.
    /// </summary>
    IEnumerator SmoothTransitionToRoamMode()
    {
        Vector3 lStartPos = transform.position;
        Quaternion lStartRot = transform.rotation;

        // Même direction que RoamAroundPlayerMode
        Vector3 flatDir = (transform.position - playerTransform.position);
        flatDir.y = 0;
        Vector3 directionToBoss = flatDir == Vector3.zero ? playerTransform.forward : flatDir.normalized;

        // Offset latéral perpendiculaire
        Vector3 lateralDirection = Vector3.Cross(Vector3.up, directionToBoss);

        // Cible finale correspondant à la logique du mode Roam
        Vector3 lTargetPos = playerTransform.position
                             + (directionToBoss * desiredDistance)
                             + (lateralDirection * currentLateralOffset);
        lTargetPos.y = playerTransform.position.y + currentVerticalOffset;
        lTargetPos.z = transform.position.z; // conserver le Z actuel

        // The facing is taken from the target position and keeps the vertical part, so the boss
        // can end up pitched toward the player.
        Quaternion lTargetRotation = Quaternion.LookRotation(playerTransform.position - lTargetPos);

        float lDuration = 2.5f;
        float t = 0f;

        while (t < 1f)
        {
            // t is the share of lDuration gone, so the glide ends at 1 after 2.5 s.
            t += Time.unscaledDeltaTime * _movementTimeScale / lDuration;
            transform.position = Vector3.Lerp(lStartPos, lTargetPos, t);
            transform.rotation = Quaternion.Slerp(lStartRot, lTargetRotation, t);
            yield return null;
        }

        SetRoamAroundPlayerMode();

    }

    #endregion

 
    #region Movement Action


    private Vector3 _OriginiPos;

    float _OriginalZ = 0;
    
    float _OriginalAnimatorSpeed = 0;

    /// <summary>
    /// End point of the zigzag entrance.
    /// </summary>
    [SerializeField] Transform _PositionToReach;
    public bool _IsBossStarted;

    /// <summary>
    /// Keeps the entrance from being started twice while it runs.
    /// </summary>
    bool _IsStartFightRunning;

    #endregion
    
    
    /// <summary>
    /// StopAllCoroutines also cancels any pending resume, so the animator and time scale are
    /// restored here directly. Clearing both flags makes the next SetRoamAroundPlayerMode replay
    /// the entrance. The delegate stays empty, so the boss only moves again when another mode is
    /// set.
    /// </summary>
    public void ResetBoss()
    {
        BossMovementAction = ()=> { };

        StopAllCoroutines();
        bossAnimator.enabled = true;
        _movementTimeScale = 1f;
        _IsBossStarted = false;
        _IsStartFightRunning = false;
        bossAnimator.speed = _OriginalAnimatorSpeed;
        StartCoroutine(ResetBossLerp());
    }

    public IEnumerator ResetBossLerp()
    {
        float duration = 1f;
        float elapsed = 0f;

        Vector3 startPos = transform.position;
        Quaternion startRot = transform.rotation;

        Vector3 targetPos = _Model.position;
        Quaternion targetRot = _Model.rotation;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime * _movementTimeScale;
            float t = Mathf.Clamp01(elapsed / duration);

            // Interpolation fluide
            transform.position = Vector3.Lerp(startPos, targetPos, t);
            transform.rotation = Quaternion.Slerp(startRot, targetRot, t);

            yield return null;
        }

        // Garantir valeurs finales exactes
        transform.position = targetPos;
        transform.rotation = targetRot;
    }


    /// <summary>
    /// Each call starts its own resume timer, so if calls overlap, the earliest timer to finish
    /// unfreezes the boss.
    /// </summary>
    public void StopBossMovementFor(float pSeconds)
    {
        _movementTimeScale = 0f;
        bossAnimator.enabled = false;

        StartCoroutine(ResumeMovementAfterDelay(pSeconds));
    }

    private IEnumerator ResumeMovementAfterDelay(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);

        bossAnimator.enabled = true;
        _movementTimeScale = 1f;
    }
    
    
    
    /// <summary>
    /// Cancels whatever phase is running and eases the boss to the _Model pose, rolled 15° around
    /// its local Z axis.
    /// </summary>
    public void EnterInjuredState(float duration)
    {
        BossMovementAction = ()=> { };

        StopAllCoroutines();
        
        StartCoroutine(EnterInjuredStateCoroutine(duration));
    }

    private IEnumerator EnterInjuredStateCoroutine(float duration)
    {
        float initialSpeed = _CurrentSpeed;
        float targetSpeed = 5f;

        Vector3 startPos = transform.position;
        Quaternion startRot = transform.rotation;

        Vector3 targetPos = _Model.position;
        Quaternion targetRot = _Model.rotation * Quaternion.Euler(0f, 0f, 15);

        float elapsed = 0f;

        while (elapsed < duration)
        {
            // Plain deltaTime, not _movementTimeScale, so this runs even while the boss is frozen.
            // A duration of 0 skips the loop and snaps to the final pose.
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);

            // The speed ramps to 5, which sets the travel speed of a later visit phase unless
            // roaming redraws it first.
            _CurrentSpeed = Mathf.Lerp(initialSpeed, targetSpeed, t);

            transform.position = Vector3.Lerp(startPos, targetPos, t);
            transform.rotation = Quaternion.Slerp(startRot, targetRot, t);

            yield return null;
        }

        _CurrentSpeed = targetSpeed;
        transform.position = targetPos;
        transform.rotation = targetRot;
    }

}
