using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a rope end point with a hand-integrated spring each frame and detaches ragdoll limbs when
/// hit; the configuration picks which limb hangs from the rope.
/// </summary>
public class MovingHangedRagdoll : MonoBehaviour
{
    public enum EConfigurationType
    {
        LeftArm,
        RightArm,
        Legs
    }

    [SerializeField] private Transform _StartPoint;
    [SerializeField] private EConfigurationType _ConfigurationType;
    [SerializeField] private Transform _LeftArmTrans;
    [SerializeField] private Transform _RightArmTrans;
    [SerializeField] private Transform _LegsTrans;
    [SerializeField] private GameObject _Ragdoll;
    [SerializeField] private ParticleSystem _HitParticles;
    [SerializeField] private HitFlashManager _HitFlashManager;
    [SerializeField] private ParticleSystem _SlashParticleRigth;
    [SerializeField] private ParticleSystem _SlashParticleLeft;
    

    #region Spring vars
    /// <summary>
    /// Legs configuration multiplies this by 2.5 in Start, so 2 becomes 5.
    /// </summary>
    [SerializeField] private float _RestLength = 2f; // Basic rope length
    [SerializeField] private float _SpringConstant = 10f; // Basic rope elasticity
    [SerializeField] private float _Damping = 0.995f; // Damping
    [SerializeField] private Vector2 _Gravity = Vector2.zero; // Gravity applied to the weight, or just the constant air/water simulated resistance
    [SerializeField] private float _GravityMin = -3f; // Basic gravity applied
    /// <summary>
    /// Min and max are lerp endpoints only, so max being more negative than min is allowed; gravity
    /// sweeps between -3 and -4.
    /// </summary>
    [SerializeField] private float _GravityMax = -4f; // Basic gravity applied
    [SerializeField] private float _GravityOscillationSpeed = 0.5f; // Speed at which the gravity value oscillates
    [SerializeField] private float _GravityOnHitMin = -40f; // Applied gravity on hit 
    [SerializeField] private float _GravityOnHitMax = -50f; // Applied gravity on hit 
    /// <summary>
    /// Persists across frames; the spring integration accumulates into it.
    /// </summary>
    private Vector2 _Velocity = Vector2.zero; // Velocity of the point, defaulted withe 0 to  prevent a bug
    #endregion

    #region Wave vars
    [SerializeField] private int _SegmentCount = 10; // Rope curve segment count
    [SerializeField] private float _Elasticity = .005f; // Horizontal variation basic allowance. 
                                                 // Variation of the _Elasticity stat causes choppiness to the rope when active and on existing curve mode
    [SerializeField] private float _WaveSpeed = 1f; // Vertical Wave speed value
    [SerializeField] private float _SpringCurveVariationOnHit = 10f; // Multiplier of elasticity and wave speed on hit

    #endregion

    #region Setup for ragdoll weight
    private float _LegsRestLengthMultiplier = 2.5f; // Multiplier of rope length for legs when switching to legs config on start 
    private Vector2 _LegsChildOffset = new Vector2(0.25f, -2); // Offset of left and right leg connection compared to the base divergence created when hitting ProcessCollision 
    private float _LegsChildAngle = 40f; // Angle at wich the legs are going if not being cut
    #endregion

    private Transform _EndPoint;
    private Transform _EndPointAnchorPoint;
    private bool _BodyIsHit;
    private bool _BasePartBreaked;

    // Rope shader 
    private LineRenderer _LineRenderer; // Rendering component
    private Vector3[] _RopeSegments; // holder of all our rope segments
    private float _WaveTime; // Wave time

    [SerializeField] private Rigidbody2D _Rigidbody;
    private List<(HingeJoint2D, Vector2)> _FalledPartList = new List<(HingeJoint2D, Vector2)>();

    private void Start()
    {
        // Must run before reading _EndPoint below, since the configuration is what assigns it.
        ApplyConfiguration();

        // The rope is drawn to the first child of the end point, not to the end point itself.
        _EndPointAnchorPoint = _EndPoint.GetChild(0);
        _LineRenderer = gameObject.AddComponent<LineRenderer>();
        // Segment count must be at least 2; DrawRope divides by _SegmentCount - 1.
        _LineRenderer.positionCount = _SegmentCount;
        _LineRenderer.startWidth = 0.1f;
        _LineRenderer.endWidth = 0.1f;
        _LineRenderer.material = new Material(Shader.Find("Sprites/Default"));
        _LineRenderer.sortingOrder = 55;
        _RopeSegments = new Vector3[_SegmentCount];
    }

    private void ApplyConfiguration()
    {
        switch (_ConfigurationType)
        {
            case EConfigurationType.LeftArm:
                ConfigureArm(-0.5f);

                break;
            case EConfigurationType.RightArm:
                ConfigureArm(0.5f);
                break;
            case EConfigurationType.Legs:
                ConfigureLegs();
                break;
        }
    }

    //since configuration is applied before ragdoll initialisation, we do a first try on position where it is.
    private void ConfigureArm(float pXOffset)
    {
        // Set configuration and apply changes
        _EndPoint = pXOffset < 0 ? _LeftArmTrans : _RightArmTrans;
        // Left arm is rotated to 220 degrees, right arm to 120, so each hangs toward its own side.
        _EndPoint.eulerAngles = Vector3.forward * (pXOffset < 0 ? 220 : 120);
        _EndPoint.localPosition = new Vector2(pXOffset, 2);

        // Get components
        Rigidbody2D wEndPointRb = _EndPoint.GetComponent<Rigidbody2D>();
        HingeJoint2D wEndPointHj = _EndPoint.GetComponent<HingeJoint2D>();
        FixedJoint2D wEndPointFj = _EndPoint.GetComponent<FixedJoint2D>();

        // Apply physics on components
        wEndPointRb.bodyType = RigidbodyType2D.Kinematic;
        wEndPointHj.enabled = false;
        wEndPointFj.enabled = true;
    }

    private void ConfigureLegs()
    {
        // Set configuration
        _EndPoint = _LegsTrans;

        // Apply changes
        _RestLength *= _LegsRestLengthMultiplier;
        // Flips the whole body upside down so it hangs by the legs.
        _EndPoint.parent.localEulerAngles = Vector3.forward * 180;

        Rigidbody2D wEndPointRb =  _LegsTrans.GetComponent<Rigidbody2D>();
        FixedJoint2D wEndPointParentFj = _LegsTrans.GetComponent<FixedJoint2D>();

        wEndPointRb.bodyType = RigidbodyType2D.Kinematic;
        wEndPointParentFj.enabled = true;

        // Children 1 and 2 are the two legs; 1 gets the negative x offset and positive angle, 2
        // the mirror.
        for (int i = 1; i < 3; i++)
        {
            Transform wChild = _EndPoint.GetChild(i);
            float wXvalue = i == 1 ? -_LegsChildOffset.x : _LegsChildOffset.x;
            float wLegAngle = i == 1 ? _LegsChildAngle : -_LegsChildAngle;
            // With the offset y of -2 this places each leg at local y -1.
            wChild.localPosition = new Vector3(wXvalue, _LegsChildOffset.y + 1, 0);
            wChild.localEulerAngles = Vector3.forward * wLegAngle;

            // Get components
            Rigidbody2D wEndPointChildRb =  wChild.GetComponent<Rigidbody2D>();
            HingeJoint2D wLegPartHj = wChild.GetComponent<HingeJoint2D>();

            // Apply physics on components
            wEndPointChildRb.bodyType = RigidbodyType2D.Kinematic;
            wLegPartHj.enabled = false;
        }
    }

    private void Update()
    {
        // The rope is drawn from last frame's end point position before the spring moves it.
        DrawRope();

        ApplySpringPhysics();
    }

    private void ApplySpringPhysics()
    {

        // While a hit coroutine runs it owns _Gravity, so the idle oscillation is skipped.
        if (!_BodyIsHit)
        {
            // Oscillate gravity between the specified min and max values smoothly
            float t = Mathf.Sin(Time.time * _GravityOscillationSpeed * 2 * Mathf.PI);
            // Remaps sine from [-1, 1] to [0, 1] for the lerp.
            _Gravity.y = Mathf.Lerp(_GravityMin, _GravityMax, ((t + 1) / 2));
        }
        // Convert current and next position into vectors
        Vector2 wCurrentPosition = _EndPoint.localPosition;
        Vector2 nextPosition = _StartPoint.localPosition;

        // Get distance between last and current position
        Vector2 wSpringVector = wCurrentPosition - nextPosition;

        // Calculate spring length variation compared to basic rope length
        float wStretch = wSpringVector.magnitude - _RestLength;

        // Calculate force to apply to weight using spring length variation and elasticity stat
        wSpringVector = wSpringVector.normalized * (-_SpringConstant * wStretch);

        // Add force applied by the spring to gravity, and apply result to the ball
        _Velocity += (wSpringVector + _Gravity) * Time.deltaTime;

        //Apply the movement of the ball and the velocity modification
        wCurrentPosition += _Velocity * Time.deltaTime;
        // Damping is per frame, not per second, so decay speed depends on frame rate.
        _Velocity *= _Damping;

        //Set position
        _EndPoint.localPosition = wCurrentPosition;
    }


    private void DrawRope()
    {
        // Set points A and B
        Vector3 wPointA = _StartPoint.position;
        Vector3 wPointB = _EndPointAnchorPoint.position;

        // Perpendicular to the rope in the 2D plane; the wave is offset along it.
        Vector3 wSpringDirection = Vector3.Cross((wPointB - wPointA).normalized, Vector3.forward);

        // Define how straight or not the rope is
        float wFraction = 1.0f / (_SegmentCount - 1);

        //Shape curve using a "Lerp", a "Sin" and an "Elasticity" value
        for (int s = 0; s < _SegmentCount; s++)
        {
            float wStep = s * wFraction;

            Vector3 wStraightSegment = Vector3.LerpUnclamped(wPointA, wPointB, wStep);
            // Zero at both ends, so the rope stays attached to start and anchor while the middle
            // waves.
            float wDampReduction = Mathf.Sin(wStep * Mathf.PI);
            // One full sine over the rope length, shifted over time by _WaveTime.
            float wSineWave = Mathf.Sin(wStep * Mathf.PI * 2 + _WaveTime) * _Elasticity * wDampReduction;
            
            
            _RopeSegments[s] = wStraightSegment + wSpringDirection * wSineWave;
        }

        //Render
        _LineRenderer.SetPositions(_RopeSegments);

        // Increment sine wave time (to simulate the wave spreads through the rope)
        _WaveTime += Time.deltaTime * _WaveSpeed;
    }

    #region Breaking Part Methods
    public Rigidbody2D ProcessCollision(Vector2 pPlayerPos) // Called outside when the ball is hit
    {
        // Ignores hits while a hit reaction runs or after the roped part has been detached.
        if (_BasePartBreaked || _BodyIsHit) return null;

        // The hit quadrant relative to the ragdoll picks which limb to detach.
        bool wIsOnRightSide = pPlayerPos.x > _Ragdoll.transform.position.x;
        bool wIsOnAbove = pPlayerPos.y > _Ragdoll.transform.position.y;

        if (wIsOnAbove && wIsOnRightSide)
        {
            // Passing true only when the chosen limb is the roped one breaks the rope link instead
            // of a hinge.
            DetachBodyPart(_EndPoint == _LegsTrans ? _LeftArmTrans.gameObject : _RightArmTrans.gameObject, _EndPoint == _RightArmTrans);
        }
        else if (wIsOnAbove && !wIsOnRightSide)
        {
            DetachBodyPart(_EndPoint == _LegsTrans ? _RightArmTrans.gameObject : _LeftArmTrans.gameObject, _EndPoint == _LeftArmTrans);
        }
        else if (!wIsOnAbove && wIsOnRightSide)
        {
            // Below hits remove a leg child unless hanging by the legs, in which case an arm goes.
            DetachBodyPart(_EndPoint == _LegsTrans ? _LeftArmTrans.gameObject : _LegsTrans.GetChild(2).gameObject);
        }
        else
        {
            DetachBodyPart(_EndPoint == _LegsTrans ? _RightArmTrans.gameObject : _LegsTrans.GetChild(1).gameObject);
        }

        //Juice
        _HitFlashManager.TriggerAllFlashes();
        if (wIsOnRightSide)
        {
            _SlashParticleRigth.Play();
        }
        else
        {
            _SlashParticleLeft.Play();
        }
        _HitParticles.Play();
        StartCoroutine(ProcessRagdollAttack(wIsOnRightSide));

        // Returned so the caller can act on the ragdoll body.
        return _Rigidbody;
    }

    private void DetachBodyPart(GameObject pBodypart, bool pIsRoped = false)
    {
        if (!pIsRoped)
        {
            var wHingeJoint = pBodypart.GetComponent<HingeJoint2D>();
            // Stores the hinge and its anchor alongside each other for the detached part.
            _FalledPartList.Add((wHingeJoint, wHingeJoint.connectedAnchor));
            wHingeJoint.enabled = false;
            return;
        }
        pBodypart.GetComponent<FixedJoint2D>().enabled = false;
        // Once set, ProcessCollision returns null for every later hit.
        _BasePartBreaked = true;
    }

    IEnumerator ProcessRagdollAttack(bool pFromRight)
    {
        _BodyIsHit = true;

        float wGravityChangeOnHit = Random.Range(_GravityOnHitMin, _GravityOnHitMax);
        // Sideways push is mirrored so the body swings away from the attacker.
        float wInverseGravityChange = pFromRight ? -wGravityChangeOnHit : wGravityChangeOnHit;

        // Side is also flipped when the ragdoll is rotated, as in the upside-down legs setup.
        _Gravity.x = _Ragdoll.transform.eulerAngles.z == 0 ? wInverseGravityChange : -wInverseGravityChange;
        _Gravity.y = -wGravityChangeOnHit/2f;

        // Skips scaling when it would be a no-op, such as elasticity 0 or a multiplier of 1.
        if (_Elasticity != _Elasticity * _SpringCurveVariationOnHit) 
        {
            _Elasticity *= _SpringCurveVariationOnHit;
            _WaveSpeed *= _SpringCurveVariationOnHit;
        }

        // 0.5 s push, then 0.4 s rebound at 1.1 times the push, then sideways gravity is cleared.
        yield return new WaitForSeconds(0.5f);

        _Gravity.x =  _Ragdoll.transform.eulerAngles.z == 0 ? -wInverseGravityChange * 1.1f : wInverseGravityChange * 1.1f;
        _Gravity.y = wGravityChangeOnHit / 2f;

        yield return new WaitForSeconds(0.4f);

        _Gravity.x = 0;
        _BodyIsHit = false;

        // Undoes the on-hit scaling so elasticity and wave speed return to their idle values.
        if (_Elasticity != _Elasticity / _SpringCurveVariationOnHit)
        {
            _Elasticity /= _SpringCurveVariationOnHit;
            _WaveSpeed /= _SpringCurveVariationOnHit;
        }
    }
    #endregion
}
