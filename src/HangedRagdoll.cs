/*
 * Builds a rope of hinge segments from an anchor to one limb of a ragdoll and makes the ragdoll
 * react when the player hits it. Awake picks the hanging limb, turns the ragdoll to match and
 * shows one asset pack. Start then measures the gap, spawns the chain and registers the ragdoll
 * with the game manager and, in the boss room, with the boss manager. Boss-room and moving
 * ragdolls begin with all physics off until SimulateRigidBodies turns it on. ProcessCollision
 * plays effects, pushes the body and frees a limb or, in the boss room, the whole ragdoll.
 */
using System.Collections.Generic;
using BelveNo.Utils;
using UnityEngine;

public class HangedRagdoll : MonoBehaviour
{
    [SerializeField] ParticleSystem _SlashParticleRigth;
    [SerializeField] ParticleSystem _SlashParticleLeft;
    [SerializeField] ParticleSystem _HitParticles;

    [SerializeField] HitFlashManager _HitFlashManager;

    [SerializeField] List<GameObject> _AssetsListA = new List<GameObject>();
    [SerializeField] List<GameObject> _AssetsListB = new List<GameObject>();
    [SerializeField] List<GameObject> _AssetsListC = new List<GameObject>();

    [SerializeField] private AnimationCurve _ScreenShakeCurve;

    [Header("Assets Configurations")] [SerializeField]
    private EAssetsConfigurationType _AssetsConfigurationType;
    
    [Header("Basics Ragdoll Parameters")] [SerializeField]
    private EConfigurationType _ConfigurationType;

    [SerializeField] private bool _IsMoving;
    [SerializeField] private bool _InBossRoom;

    [SerializeField] private float _HitForceOnRagdoll = 50f;

    [Header("Needed Componments")]
    [SerializeField] Rigidbody2D _LeftArm;
    [SerializeField] Rigidbody2D _RightArm;
    [SerializeField] Rigidbody2D _LeftLeg;
    [SerializeField] Rigidbody2D _RightLeg;
    [SerializeField] Rigidbody2D _Body;
    [SerializeField] Transform _AnchorPoint;
    [SerializeField] HingeJoint2D _HingePrefab;
    [HideInInspector] public Rigidbody2D _AttachedObject;

    Transform[] _Segments;
    int _SegmentsCount;

    private void Start()
    {
        InitializeRagdoll();
    }

    /// <summary>
    /// Runs before Start, so _AttachedObject is set by the time the rope is measured and built.
    /// </summary>
    void Awake()
    {
        ApplyConfiguration();
    }

    void InitializeRagdoll()
    {
        CalculateNumberOfSegments();
        GenerateRope();
        Singleton<Managers.GameManager>.Instance._HangedRagdollList.Add(this);

        if (_InBossRoom)
        {
            Singleton<Managers.BossManager>.Instance._BossRagdollList.Add(this.transform);
            SimulateRigidBodies(false);
        }

        if (_IsMoving)
        {
            SimulateRigidBodies(false);
        }
    }

    void ApplyConfiguration()
    {
        // Expects the ragdoll at child index 1 and gives it a fixed angle per chosen limb, from
        // 45° for the right arm to -195° for the right leg.
        Transform ragdollParent = transform.GetChild(1);

        switch (_ConfigurationType)
        {
            case EConfigurationType.LeftArm:
                _AttachedObject = _LeftArm;
                ragdollParent.rotation = Quaternion.Euler(0, 0, -45f);
                break;
            case EConfigurationType.RightArm:
                _AttachedObject = _RightArm;
                ragdollParent.rotation = Quaternion.Euler(0, 0, 45f);
                break;
            case EConfigurationType.LeftLeg:
                _AttachedObject = _LeftLeg;
                ragdollParent.rotation = Quaternion.Euler(0, 0, -165f);
                break;
            case EConfigurationType.RightLeg:
                _AttachedObject = _RightLeg;
                ragdollParent.rotation = Quaternion.Euler(0, 0, -195f);
                break;
        }

        switch (_AssetsConfigurationType)
        {
            case EAssetsConfigurationType.AssetsB:
                ChangeAssets(_AssetsListB);
                break;
            
            case EAssetsConfigurationType.AssetsC:
                ChangeAssets(_AssetsListC);
                break;
            
            case EAssetsConfigurationType.AssetsA:
                ChangeAssets(_AssetsListA);
                break;
        }
    }

    void ChangeAssets(List<GameObject> pAssetsPack)
    {
        // Pack A is hidden first and the chosen pack is shown afterwards, so choosing A simply
        // leaves A visible.
        for (int i = 0; i < _AssetsListA.Count; i++)
        {
            _AssetsListA[i].SetActive(false);
        }

        for (int i = 0; i < pAssetsPack.Count; i++)
        {
            pAssetsPack[i].SetActive(true);
        }
    }

    void CalculateNumberOfSegments()
    {
        float segmentSize = _HingePrefab.GetComponent<SpriteRenderer>().bounds.size.y;
        float distance = Vector2.Distance(_AnchorPoint.position, _AttachedObject.transform.position);
        // Rounds up so the chain spans the whole gap: a 3.2 unit gap with 1 unit segments gives 4
        // segments.
        _SegmentsCount = Mathf.CeilToInt(distance / segmentSize);
    }

    Vector2 GetSegmentPosition(int pSegmentIndex)
    {
        Vector2 start = _AnchorPoint.position;
        Vector2 end = _AttachedObject.transform.position;
        // Segment i sits at fraction i / count from anchor to limb, so with 4 segments at 0, 0.25,
        // 0.5 and 0.75; GenerateRope then moves the limb onto the last one.
        float t = 1f / _SegmentsCount;
        return Vector2.Lerp(start, end, t * pSegmentIndex);
    }

    void GenerateRope()
    {
        _Segments = new Transform[_SegmentsCount];

        for (int i = 0; i < _SegmentsCount; i++)
        {
            // Segments are parented to this object, so SimulateRigidBodies reaches them too.
            HingeJoint2D segment = Instantiate(_HingePrefab, GetSegmentPosition(i), Quaternion.identity, transform);
            _Segments[i] = segment.transform;

            if (i == 0)
            {
                // Each hinge links to the body before it, with the first one on the anchor's
                // Rigidbody2D, forming a chain.
                segment.connectedBody = _AnchorPoint.GetComponent<Rigidbody2D>();
            }
            else
            {
                segment.connectedBody = _Segments[i - 1].GetComponent<Rigidbody2D>();
            }
        }

        if (_AttachedObject != null && _Segments.Length > 0)
        {
            // The limb is snapped onto the last segment, and its own hinge is switched on and
            // joined to that segment, closing the chain.
            _AttachedObject.transform.position = _Segments[_Segments.Length - 1].position;

            var hinge = _AttachedObject.GetComponent<HingeJoint2D>();
            if (hinge != null)
            {
                hinge.enabled = true;
                hinge.connectedBody = _Segments[_Segments.Length - 1].GetComponent<Rigidbody2D>();
            }
        }
    }

    public void SimulateRigidBodies(bool pSimulateOrDesimulate)
    {
        List<Rigidbody2D> rigidBodies = new List<Rigidbody2D>();
        CollectRigidbodies(transform, rigidBodies);

        foreach (Rigidbody2D rb in rigidBodies)
        {
            rb.simulated = pSimulateOrDesimulate;
        }
    }

    /// <summary>
    /// Walks the whole hierarchy depth first, this object included, collecting each Rigidbody2D it
    /// finds.
    /// </summary>
    void CollectRigidbodies(Transform pParent, List<Rigidbody2D> pRigidBodies)
    {
        Rigidbody2D rb = pParent.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            pRigidBodies.Add(rb);
        }

        for (int i = 0; i < pParent.childCount; i++)
        {
            CollectRigidbodies(pParent.GetChild(i), pRigidBodies);
        }
    }

    public Rigidbody2D ProcessCollision(Vector2 pPlayerPos)
    {
        // A player exactly level with the body counts as left and below, since both tests use a
        // strict greater-than.
        bool playerOnRight = pPlayerPos.x > _Body.transform.position.x;
        bool playerAbove = pPlayerPos.y > _Body.transform.position.y;
        HingeJoint2D[] hingeJoints = _Body.GetComponents<HingeJoint2D>();
        HingeJoint2D hinge = _AttachedObject.GetComponent<HingeJoint2D>();
        _HitFlashManager.TriggerAllFlashes();
        
        if(!_InBossRoom)
            Singleton<CameraManager>.Instance.LaunchScreenShake(_ScreenShakeCurve, 0.3f, 0.1f);
        // The slash side is judged against the hanging limb's position, while the limb to free
        // below is judged against the body's.
        if (pPlayerPos.x > _AttachedObject.transform.position.x)
        {
            _SlashParticleRigth.Play();
        }
        else
        {
            _SlashParticleLeft.Play();
        }

        _HitParticles.Play();
        // An impulse of _HitForceOnRagdoll, 50 by default, straight away from the player.
        _Body.AddForce((_Body.position - pPlayerPos).normalized * _HitForceOnRagdoll, ForceMode2D.Impulse);
        if (_InBossRoom)
        {
            // Disabling the hanging limb's hinge drops the whole ragdoll off the rope.
            hinge.enabled = false;
            Singleton<Managers.BossManager>.Instance._BossRagdollList.Remove(this.transform);
            Singleton<Managers.BossManager>.Instance._BossDeadRagdollList.Add(this.transform);

            // While the flag stays true, further boss-room hits skip TakeDamage.
            if (!Singleton<Managers.BossManager>.Instance.IsTakeOneDamage)
            {
                Singleton<Managers.BossManager>.Instance.IsTakeOneDamage = true;
                Singleton<Managers.BossManager>.Instance.TakeDamage();
            }
        }
        else
        {
            // A player to the upper right of the body, e.g. at (2, 1) against (0, 0), disables the
            // second hinge; the index relies on the order of the body's HingeJoint2D components.
            if (playerAbove && !playerOnRight)
            {
                //Left arm
                hingeJoints[0].enabled = false;
            }
            else if (playerAbove && playerOnRight)
            {
                //Right arm
                hingeJoints[1].enabled = false;
            }
            else if (!playerAbove && !playerOnRight)
            {
                //Left leg
                hingeJoints[2].enabled = false;
            }
            else
            {
                //Right leg
                hingeJoints[3].enabled = false;
            }
        }

        // Returns the hanging limb in every case, including when a different limb was the one
        // freed.
        return _AttachedObject;
    }
    
    public enum EAssetsConfigurationType
    {
        AssetsA,
        AssetsB,
        AssetsC
    }
    
    public enum EConfigurationType
    {
        LeftArm,
        RightArm,
        LeftLeg,
        RightLeg
    };

}
