/*
 * Checks the player's surroundings on each physics step. It refreshes the base class's collision
 * result against platforms, then looks for kill zones (skipped in god mode), checkpoints,
 * collectibles, breakable floor and teleporters, and calls their handlers. It also answers ground
 * queries for Player: a detection range and slope angle that depend on gravity direction, and
 * whether the body overlaps ground geometry. Prisoner detection runs only when DetectPrisoner is
 * called.
 */
using BelveNo.Utils;
using UnityEngine;

public class PlayerCollision : Collision
{
    [SerializeField] PlayerGravityMode _PlayerGravityMode;
    private float _RadiusPrisonner = 1.5f;
    [Header("Player Offsets")]
    public Transform Head;
    public Transform Feet;
    [SerializeField] private float _GroundDetectionRangeInverseG = 1.3f;
    [SerializeField] private float _GroundDetectionRangeNormalG = 2.5f;

    [Header("Collision Layers")]
    public LayerMask platformLayer;
    public LayerMask killZoneLayer;
    public LayerMask groundLayers;
    public LayerMask checkpointLayer;
    public LayerMask collectibleLayer;
    public LayerMask prisonerLayer;
    public LayerMask teleporterLayer;
    private bool _IsTeleported = false;

    public Rigidbody2D CurrentRb;

    public bool IsPlayerGrounded => IsGrounded && IsNotInsidePlatform();

    public float groundDetectionRange => _PlayerGravityMode.CurrentGravity == PlayerGravityMode.GravityState.Normal ? _GroundDetectionRangeNormalG : _GroundDetectionRangeInverseG;
    public float SlopeAngle
    {
        get
        {
            if (!IsGrounded) return 0f;
            // The ray starts 0.1 below the position and reaches twice the detection range toward
            // the current ground. The result is the angle between the hit normal and world up, so
            // a flat floor gives 0 and a 30° ramp gives 30.
            Vector2 origin = (Vector2)transform.position + Vector2.down * 0.1f;
            Vector2 direction = _PlayerGravityMode.CurrentGravity == PlayerGravityMode.GravityState.Normal ? Vector2.down : Vector2.up;
            RaycastHit2D hit = Physics2D.Raycast(origin, direction, groundDetectionRange*2, groundLayers);
            if (hit.collider is null) return 0f;
            return Vector2.Angle(hit.normal, Vector2.up);
        }
    }

    void Update()
    {
    }
    void FixedUpdate()
    {
        collision = GetCollision(platformLayer, ScaledRaycastOffset);

        if (!InputManager.Instance.IsGodMode)
        {
            DetectKillZone();
        }
        DetectCheckpoint();
        DetectCollectible();
        DetectBreakablePlatform();
        DetectTeleporter();
    }
    void DetectCollision(LayerMask pLayer, System.Action<GameObject> pAction)
    {
        // Only the GameObject part of the result is used, and the action runs only when something
        // was hit.
        GameObject detectedObject = CheckAllCollision(pLayer, ScaledRaycastOffset).Item2;

        if (detectedObject is not null && pAction != null)
        {
            pAction(detectedObject);
        }
    }
    void DetectKillZone()
    {
        DetectCollision(killZoneLayer, _ => Player.Instance.OnPlayerDead?.Invoke());
    }
    void DetectCheckpoint()
    {
        // These handlers run on every physics step the object stays detected, so they are called
        // again and again while the player touches it.
        DetectCollision(checkpointLayer, (pCheckpoint) =>
        {
            pCheckpoint.GetComponent<Checkpoint>()?.OnVisit();
        });
    }
    void DetectCollectible()
    {
        DetectCollision(collectibleLayer, (pCollectible) =>
        {
            pCollectible.GetComponent<Collectible>()?.CollectibleEarned();
        });
    }
    void DetectTeleporter()
    {
        if (!_IsTeleported)
        {
            DetectCollision(teleporterLayer, (pTeleporter) =>
            {
                Teleporter currentTeleporter = pTeleporter.GetComponent<Teleporter>();
                if (currentTeleporter != null)
                {
                    // Nothing in this class clears the flag, so once the player has teleported,
                    // later teleporter contacts are not acted on.
                    _IsTeleported = true;
                    currentTeleporter.TeleportPlayer(Player.Instance);
                }
            });
        }
    }
    public bool DetectPrisoner()
    {
        Collider2D[] prisonerColliders = Physics2D.OverlapCircleAll(transform.position, _RadiusPrisonner, prisonerLayer);

        // The first collider whose parents hold a ragdoll wins, with HangedRagdoll checked before
        // MovingHangedRagdoll. When this returns false, CurrentRb keeps its previous value.
        foreach (var col in prisonerColliders)
        {
            HangedRagdoll hangedRagDoll = col.GetComponentInParent<HangedRagdoll>();
            MovingHangedRagdoll movingHangedRagdoll = col.GetComponentInParent<MovingHangedRagdoll>();

            if (hangedRagDoll != null)
            {
                CurrentRb = hangedRagDoll.ProcessCollision(Player.Instance.transform.position);
                return true;
            }
            if (movingHangedRagdoll != null)
            {
                CurrentRb = movingHangedRagdoll.ProcessCollision(Player.Instance.transform.position);
                return true;
            }
        }

        return false;
    }
    void DetectBreakablePlatform()
    {
        // The check looks along -transform.up, so "below" follows the player's orientation.
        if (IsGrounded && IsCollisionInDirectionWithTag("BreakablePlatform", platformLayer, -transform.up))
        {
            CheckCollision(-transform.up, platformLayer, ScaledRaycastOffset).gameObject.GetComponentInParent<DestructiblePlatform>().HandlePlatformBreaking();
        }
    }
    public bool IsNotInsidePlatform()
    {
        Vector3 rayPosition = Head.position;
        Vector3 rayDir = Feet.position - rayPosition;
        // True when no ground collider crosses the line from Head to Feet; IsPlayerGrounded
        // combines this with IsGrounded.
        return Physics2D.Raycast(rayPosition, rayDir.normalized, rayDir.magnitude, groundLayers).collider is null;
    }
}
