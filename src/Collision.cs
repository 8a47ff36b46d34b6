/*
 * Finds what touches the object by box-casting a short distance along its local axes and reports
 * the result as a vector. GetCollision adds one unit per blocked direction. The IsWallAhead,
 * IsGrounded and IsCollisionAbove properties read the collision field, which callers fill with
 * that result. Box size and cast distance scale with the absolute y scale, and the CheckCollision
 * overloads switch off start-inside queries for their cast only.
 */
using UnityEngine;

public class Collision : MonoBehaviour
{
    public float raycastOffset = 1f;
    public float ScaledRaycastOffset => raycastOffset * Mathf.Abs(transform.localScale.y);

    [HideInInspector] public Vector2 collision;

    public Vector2 boxSize = Vector2.one;

    public Vector2 ScaledBoxSize => boxSize * Mathf.Abs(transform.localScale.y);

    private bool _IsCachedQueryStartInColliders;
    /// <summary>
    /// Opposite hits cancel: blocked left and right gives x = 0, and blocked up and down gives y =
    /// 0, so neither IsGrounded nor IsCollisionAbove holds then.
    /// </summary>
    public bool IsWallAhead => collision.x != 0;
    public bool IsGrounded => collision.y == -1;
    public bool IsCollisionAbove => collision.y == 1;

    protected virtual void Awake()
    {
        _IsCachedQueryStartInColliders = Physics2D.queriesStartInColliders;
    }

    public Vector2 GetCollision(LayerMask pLayer, float pScaledRaycastOffset)
    {
        Vector2[] directions =
        {
            Vector2.left,
            Vector2.right,
            Vector2.down,
            Vector2.up,
        };

        // Casts follow the transform's own axes, while results carry world labels: for a body
        // turned 180°, the cast along -transform.up points up in the world yet still adds
        // Vector2.down.
        Vector3[] raycastDirections =
        {
            -transform.right,
            transform.right,
            -transform.up,
            transform.up,
        };

        Vector2 collisionVector = Vector2.zero;

        for (int i = 0; i < directions.Length; i++)
        {
            if (CheckCollision(raycastDirections[i], pLayer, pScaledRaycastOffset) != null)
            {
                collisionVector += directions[i];
            }
        }

        return collisionVector;
    }

    public Collider2D CheckCollision(Vector3 pDirection, LayerMask pLayer, float pOffSetScale)
    {
        // Without this the cast would report a collider the box starts inside, such as the
        // object's own; the value cached in Awake is put back afterwards.
        Physics2D.queriesStartInColliders = false;
        Collider2D hitCollider =
            Physics2D.BoxCast(transform.position, ScaledBoxSize, 0f,
                pDirection, pOffSetScale, pLayer).collider;
        Physics2D.queriesStartInColliders = _IsCachedQueryStartInColliders;
        if (hitCollider)
            return hitCollider;
        return null;
    }

    public bool CheckCollision(Vector3 pDirection, LayerMask pLayer, float pOffsetScale, out RaycastHit2D pHit)
    {
        Physics2D.queriesStartInColliders = false;
        pHit = Physics2D.BoxCast(transform.position, ScaledBoxSize, 0f,
            pDirection, pOffsetScale, pLayer);
        Physics2D.queriesStartInColliders = _IsCachedQueryStartInColliders;

        return pHit.collider != null;
    }

    public (Vector2 direction, GameObject hitObj) CheckAllCollision(LayerMask pLayer, float pScaledRaycastOffset)
    {
        Vector2[] directions =
        {
            Vector2.left,
            Vector2.right,
            Vector2.down,
            Vector2.up,
        };

        Vector3[] raycastDirections =
        {
            -transform.right,
            transform.right,
            -transform.up,
            transform.up,
        };

        // Returns on the first hit in the order left, right, down, up, so only one direction is
        // ever reported.
        for (int i = 0; i < directions.Length; i++)
        {
            Collider2D collider = CheckCollision(raycastDirections[i], pLayer, pScaledRaycastOffset);
            if (collider != null)
            {
                return (directions[i], collider.gameObject);
            }
        }

        return (Vector2.zero, null);
    }

    public bool IsCollisionInDirectionWithTag(string pTag, LayerMask pLayer, Vector2 pDirection)
    {
        // Casts in the given world direction with the default scaled offset and leaves
        // queriesStartInColliders as it is; only the first collider hit is tested for the tag.
        Collider2D collider =
            Physics2D.BoxCast(transform.position, ScaledBoxSize, 0f, pDirection, ScaledRaycastOffset, pLayer).collider;
        return collider != null && collider.CompareTag(pTag);
    }

    /// <summary>
    /// True when the ray finds nothing within pDistance, that is, when the way down is clear.
    /// </summary>
    public bool CheckDown(float pDistance, LayerMask pLayer)
    {
        return !Physics2D.Raycast(transform.position, Vector2.down, pDistance, pLayer).collider;
    }

    public bool CheckUp(float pDistance, LayerMask pLayer)
    {
        return !Physics2D.Raycast(transform.position, Vector2.up, pDistance, pLayer).collider;
    }
}
