/*
 * Stores the player's movement tuning as an asset created from the Configs menu. PlayerMove reads
 * it through Player's Config, choosing GravityMultiplier or GravityMultiplierWhenPressed and
 * capping vertical speed at MaxGravity.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerConfig", menuName = "Configs/PlayerConfig")]
public class PlayerConfig : ScriptableObject
{
    [Header("Move")]
    [Range(0f, 100f)] public float Speed = 12f;
    [Range(0f, 20f)] public float Acceleration = 7f;
    [Range(0f, 20f)] public float TurnSpeed = 6f;
    [Range(0f, 100f)] public float Deceleration = 25f;

    [Header("Jump")]
    [Range(0, 100)] public float JumpForce = 25f;
    [Range(0, 100)] public float GravityForce = 20f;
    [Range(0f, 20f)] public float AirAcceleration = 5f;
    [Range(0f, 20f)] public float AirTurnSpeed = 4f;
    [Range(0f, 20f)] public float AirDeceleration = 7f;
    [Range(0f, 20f)] public float AirSpeed = 9f;

    [Header("Wall")]
    [Range(0f, 100f)] public float WallGravity = 2f;
    [Range(0f, 100f)] public float WallJumpStrength = 15f;
    [Range(0f, 10f)] public float WallJumpNoControlDuration = 0.2f;
    [Range(0f, 3f)] public float WallJumpFromFloorAmount = 0.3f;

    [Header("Ease of Use")]
    [Range(0f, 100f)] public float MaxGravity = 15;
    [Range(0, 2)] public int JumpMax = 2;
    /// <summary>
    /// The defaults of 10 against 1.9 make gravity about five times weaker while jump is held,
    /// which is how VerticalMove lengthens held jumps.
    /// </summary>
    [Range(1f, 10f)] public float GravityMultiplier = 10f;
    [Range(1f, 10f)] public float GravityMultiplierWhenPressed = 1.9f;
    [Range(0f, 10f)] public float CoyoteDuration = 1f;
    [Range(0f, 10f)] public float JumpBufferDuration = 0.4f;
    [Range(0f, 10f)] public float ApexRange = 0.74f;
    [Range(0f, 10f)] public float ApexModifier = 0.74f;
}
