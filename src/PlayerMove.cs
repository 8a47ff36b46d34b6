/*
 * Moves the player by adding a velocity stored on Player to its Transform, not through physics
 * forces. HorizontalMove and VerticalMove build that velocity from input, PlayerConfig values and
 * PlayerCollision raycasts, and SlopeHandler reshapes it on slopes. MoveOnPlateform records a
 * moving platform under the player. Move then applies velocity plus platformVelocity, scaled by
 * Time.deltaTime, as they stand when it is called.
 */
using BelveNo.Utils;
using UnityEngine;

public class PlayerMove : MonoBehaviour
{
    [SerializeField] private Player _Player;
    [SerializeField] private PlayerGravityMode _PlayerGravityMode;
    [SerializeField] private PlayerCollision _PlayerCollision;

    public void Move()
    {
        if (_Player.IsMoving)
        {
            transform.localScale = new Vector3(Mathf.Sign(_Player.inputValue.x) * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }

        if (_Player.isOnMovingPlatform)
        {
            transform.position += (_Player.velocity + _Player.platformVelocity) * Time.deltaTime;
        }
        else
        {
            transform.position += _Player.velocity * Time.deltaTime;
        }
    }

    public void MoveOnPlateform()
    {
        // Under normal gravity the player must be grounded on a MovingPlatform below. If that test
        // passes but the raycast or MovablePlatform lookup fails, the inverse branch is skipped
        // and the state is reset below.
        if 
        (
            _PlayerCollision.IsGrounded && 
            _PlayerCollision.IsCollisionInDirectionWithTag("MovingPlatform", _PlayerCollision.platformLayer, -transform.up)
        )
        {
            if
            (
                _PlayerCollision.CheckCollision(-transform.up, _PlayerCollision.platformLayer, _PlayerCollision.ScaledRaycastOffset, out RaycastHit2D raycastHit2D) && 
                raycastHit2D.collider.TryGetComponent(out MovablePlatform movablePlatform)
            )
            {
                _Player.isOnMovingPlatform = true;
                _Player.platformVelocity = movablePlatform.Velocity;
                movablePlatform.CurrentlyWaitPlayer = false;
                return;
            }
        }
        else if 
        (
            _Player.PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Inverse && 
            !_PlayerCollision.CheckUp(_PlayerCollision.groundDetectionRange, _PlayerCollision.platformLayer) && 
            _PlayerCollision.IsCollisionInDirectionWithTag("MovingPlatform", _PlayerCollision.platformLayer, Vector3.up) && 
            _PlayerCollision.CheckCollision(Vector3.up, _PlayerCollision.platformLayer, _PlayerCollision.ScaledRaycastOffset, out RaycastHit2D raycastHit2DUp) && 
            raycastHit2DUp.collider.TryGetComponent(out MovablePlatform movablePlatformUp)
       )
        {
            _Player.isOnMovingPlatform = true;
            _Player.platformVelocity = movablePlatformUp.Velocity;
            movablePlatformUp.CurrentlyWaitPlayer = false;
            return;
        }

        _Player.isOnMovingPlatform = false; // Reset platform status if not in contact
        _Player.platformVelocity = Vector3.zero; // Reset platform velocity
    }

    public void HorizontalMove(float pSpeed, float pAcceleration, float pTurnSpeed, float pDeceleration)
    {
        // The subtraction runs on every call, so the wall-jump timer counts down here. While the
        // timer is positive, turn and acceleration rates are divided by wallJumpNoControlAmount: a
        // divisor of 4 turns a TurnSpeed of 6 into a lerp rate of 1.5 per second.
        float lTurnSpeed = (_Player.wallJumpNoControlTimer -= Time.deltaTime) > 0 ? _Player.wallJumpNoControlAmount : 1;
        // This is taken before hMagnitude is updated, so SlopeHandler gets last frame's speed
        // scaled by stick deflection, e.g. half deflection at 12 gives 6.
        float lHInitMagnitude = Mathf.Abs(_Player.inputValue.x) * _Player.hMagnitude;

        if (_Player.IsMoving)
        {
            _Player.hDirection = Mathf.Lerp(_Player.hDirection, Mathf.Sign(_Player.inputValue.x), (pTurnSpeed / lTurnSpeed) * Time.deltaTime);
            _Player.hMagnitude = Mathf.Lerp(_Player.hMagnitude, pSpeed, (pAcceleration / lTurnSpeed) * Time.deltaTime);
        }
        else
        {
            // No input zeroes direction and magnitude in the same call, so horizontal speed drops
            // at once.
            _Player.hDirection = 0;
            _Player.hMagnitude = 0;
        }

        // Flat ground uses direction times magnitude, and a positive slope hands off to
        // SlopeHandler. A negative SlopeAngle leaves velocity.x as it was.
        if (_PlayerCollision.SlopeAngle == 0)
        {
            _Player.velocity.x = _Player.hDirection * _Player.hMagnitude;
        }
        else if (_PlayerCollision.SlopeAngle > 0)
        {
            SlopeHandler(lHInitMagnitude);
        }

        bool lLeftHit = _PlayerCollision.CheckCollision(Vector3.left, _PlayerCollision.platformLayer, _PlayerCollision.ScaledRaycastOffset) && _PlayerCollision.SlopeAngle == 0;
        bool lRightHit = _PlayerCollision.CheckCollision(Vector3.right, _PlayerCollision.platformLayer, _PlayerCollision.ScaledRaycastOffset) && _PlayerCollision.SlopeAngle == 0;
        bool lHasCollision = lLeftHit || lRightHit;

        if (lHasCollision)
        {
            // Velocity into the wall is removed while velocity away from it is kept: a left hit
            // turns -5 into 0 but leaves +3.
            _Player.velocity.x = lLeftHit ? Mathf.Max(_Player.velocity.x, 0) : Mathf.Min(_Player.velocity.x, 0);
            
            // Wall slide is entered only when not already wall sliding, with both wall-jump timers
            // at or below zero and a wall not tagged MovingPlatform. The grounding test differs
            // between the two gravities.
            if (_PlayerGravityMode.CurrentGravity == PlayerGravityMode.GravityState.Inverse)
            {
                if (_PlayerCollision.CheckUp(_PlayerCollision.groundDetectionRange, _PlayerCollision.groundLayers) &&
                    _Player.DoAction != _Player.DoActionWallSlide &&
                    _Player.wallJumpNoControlTimer <= 0 &&
                    _Player.wallJumpFromFloorTimer <= 0 && 
                    !_PlayerCollision.IsCollisionInDirectionWithTag("MovingPlatform", _PlayerCollision.platformLayer, transform.right))
                {
                    _Player.SetModeWallSlide();
                }
            }
            else
            {
                if (!_PlayerCollision.IsGrounded && 
                    _Player.DoAction != _Player.DoActionWallSlide &&
                    _Player.wallJumpNoControlTimer <= 0 &&
                    _Player.wallJumpFromFloorTimer <= 0 &&
                    !_PlayerCollision.IsCollisionInDirectionWithTag("MovingPlatform", _PlayerCollision.platformLayer, transform.right))
                {
                    _Player.SetModeWallSlide();
                }    
            }
    
            // A wall on the left while facing right, or the reverse, means facing away from it.
            // This sets falling mode even if wall slide was just entered above.
            if (lLeftHit && transform.localScale.x > 0)
            {
                _Player.SetModeFalling();
            }
            else if (lRightHit && transform.localScale.x < 0)
            {
                _Player.SetModeFalling();
            }
        }
        else
        {
            if (_Player.DoAction == _Player.DoActionWallSlide)
            {
                _Player.SetModeIdle();
            }
        }            
    }

    public void VerticalMove(float pGravity)
    {
        float lGravityMultiplier = _Player.Config.GravityMultiplier;
        float lGravityDirection = _PlayerGravityMode.CurrentGravity == PlayerGravityMode.GravityState.Normal ? 1f : -1f;

        // Holding Space or the Android jump button gives the lighter multiplier only until the
        // hold is broken. isNotPressingJump then latches true, and this method never clears it.
        if ((Input.GetKey(KeyCode.Space) || AndroidButtonsHandler.currentAndroidHandler.isJumpButtonPressed) && !_Player.isNotPressingJump)
        {
            lGravityMultiplier = _Player.Config.GravityMultiplierWhenPressed;
        }
        else if (!Input.GetKeyDown(KeyCode.Space))
        {
            _Player.isNotPressingJump = true;
        }

        _Player.velocity.y -= lGravityDirection * pGravity * lGravityMultiplier * Time.deltaTime;

        // Touching a Ceil-tagged surface on the side away from the ground cancels motion toward
        // it, and the MaxGravity cap is skipped in those frames.
        if (_PlayerGravityMode.CurrentGravity == PlayerGravityMode.GravityState.Normal && _PlayerCollision.IsCollisionInDirectionWithTag("Ceil", _PlayerCollision.platformLayer, Vector2.up))
        {
            _Player.velocity.y = Mathf.Min(_Player.velocity.y, 0);
        }
        else if (_PlayerGravityMode.CurrentGravity == PlayerGravityMode.GravityState.Inverse && _PlayerCollision.IsCollisionInDirectionWithTag("Ceil", _PlayerCollision.platformLayer, Vector2.down))
        {
            _Player.velocity.y = Mathf.Max(_Player.velocity.y, 0);
        }
        else
        {
            if (_PlayerGravityMode.CurrentGravity == PlayerGravityMode.GravityState.Normal)
            {
                _Player.velocity.y = Mathf.Max(_Player.velocity.y, -_Player.Config.MaxGravity);
            }
            else
            {
                _Player.velocity.y = Mathf.Min(_Player.velocity.y, _Player.Config.MaxGravity);
            }
        }  
    }

    private void SlopeHandler(float pMoveDistance)
    {
        // Casts toward the ground of the current gravity, down or up, as SlopeAngle does.
        var lHit = Physics2D.Raycast(_PlayerCollision.Feet.position, _PlayerGravityMode.CurrentGravity == PlayerGravityMode.GravityState.Normal ? -Vector2.up : Vector2.up, Mathf.Infinity, _PlayerCollision.groundLayers);
        // This is the vertical share of the step along the slope: a 30 degree slope and a distance
        // of 10 give 5.
        var lYMove = Mathf.Sin(_PlayerCollision.SlopeAngle * Mathf.Deg2Rad) * pMoveDistance;

        // Facing against the sign of the ground normal's x means walking uphill, since a slope
        // rising to the right has a normal pointing left.
        if (Mathf.Sign(transform.localScale.x) != Mathf.Sign(lHit.normal.x))
        {
            if (_Player.velocity.y <= lYMove)
            {
                _Player.velocity.y = _PlayerGravityMode.CurrentGravity == PlayerGravityMode.GravityState.Normal ? lYMove : -lYMove;
                // Dividing by tan gives the horizontal part back: 5 / tan 30 is about 8.66, the
                // same as cos 30 times 10. A jump already rising faster than lYMove is left
                // untouched.
                _Player.velocity.x = _Player.velocity.y / Mathf.Tan(_PlayerCollision.SlopeAngle * Mathf.Deg2Rad) * Mathf.Sign(_Player.inputValue.x);
            }
        }
        else
        {
            // Downhill, velocity is bent along the slope only when the ground, past the box width,
            // is within this step's drop of tan(angle) times distance. With 30 degrees and 10,
            // that yields x about 8.66 and y -5.
            if (lHit.distance - _PlayerCollision.ScaledBoxSize.x <= Mathf.Tan(_PlayerCollision.SlopeAngle * Mathf.Deg2Rad) * pMoveDistance)
            {
                _Player.velocity.x = Mathf.Cos(_PlayerCollision.SlopeAngle * Mathf.Deg2Rad) * pMoveDistance * Mathf.Sign(_Player.inputValue.x);
                _Player.velocity.y = _PlayerGravityMode.CurrentGravity == PlayerGravityMode.GravityState.Normal ? -lYMove : lYMove;
            }
        }
    }
}
