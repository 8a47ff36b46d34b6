/*
 * Makes a platform shake and then break into physics-driven pieces once something stays on it long
 * enough, and can put it back together afterwards. An outside caller drives it through
 * HandlePlatformBreaking, and Update restarts the standing timer when those calls stop. A
 * coroutine swaps the solid platform for its pieces and drops them one by one; when reassembly is
 * on, it slides them back before swapping again. _IsBreaking blocks a new break while a cycle
 * runs, and spikes among the object's children stay hidden during the cycle.
 */
using System.Collections;
using System.Collections.Generic;
using BelveNo.Utils;
using UnityEngine;

public class DestructiblePlatform : MonoBehaviour
{
    [Header("Basic Platform Stats")]
    [SerializeField] private Transform _DestroyablePlatform;
    [SerializeField] private Transform _PhysicDestroyablePlatform;

    [SerializeField] private float _TimeBeforeBreak = 1f;
    [SerializeField] private float _TimeBeforeReassemble = 3f;
    [SerializeField] private float _TimeForReassemble = 1f;
    [SerializeField] private float _BreakOscillationFrequency = 2f;
    [SerializeField] private float _BreakOscillationAmplitude = 0.1f;
    [SerializeField] private float _TimeBetweenFallOfPart = 0.05f;

    [SerializeField] private bool _PlatformWillReassemble = true;
    [SerializeField] private bool _PlatformAlwaysBreak = true;

    /// <summary>
    /// Parallel lists indexed by the physics platform's child order: each piece, its starting world
    /// position and its Rigidbody2D.
    /// </summary>
    private List<Transform> _PhysicsPartList = new List<Transform>();
    private List<Vector2> _PhysicsPartBasePositions = new List<Vector2>();
    private List<Rigidbody2D> _PhysicsPartRigidbodies = new List<Rigidbody2D>();
    private List<Transform> _SpikesOnPlatformList = new List<Transform>();
    private Vector3 _DestroyablePlatformBasePos;
    private bool _IsBreaking = false;
    private bool _AutoBreaking = false;
    /// <summary>
    /// Seconds counted towards _TimeBeforeBreak, adding up only while breaking calls arrive less
    /// than 0.1 seconds apart.
    /// </summary>
    private float _TimeElapsedOnPlatform = 0f;

    private void Start()
    {
        _DestroyablePlatformBasePos = _DestroyablePlatform.position;
        for (int i = 0; i < _PhysicDestroyablePlatform.childCount; i++)
        {
            Transform wPhysicsPart = _PhysicDestroyablePlatform.GetChild(i);
            _PhysicsPartList.Add(wPhysicsPart);
            _PhysicsPartBasePositions.Add(wPhysicsPart.position);
            _PhysicsPartRigidbodies.Add(wPhysicsPart.GetComponent<Rigidbody2D>());
        }
        // Children before index 2 are skipped, and every later child is treated as a spike holding
        // a base at child 0 and the spike at child 1.
        for (int i = 2; i < transform.childCount; i++)
        {
            if (transform.GetChild(i) != null)
            {
                _SpikesOnPlatformList.Add(transform.GetChild(i));
            }
        }
    }

    private float _timeSinceLastCall = 0f;
    private void Update()
    {
        ReinitalizePlatformTimer();

        if (_AutoBreaking)
        {
            PlatformBreaking();
        }
    }

    /// <summary>
    /// PlatformBreaking zeroes _timeSinceLastCall, so once no such call has come for over 0.1
    /// seconds outside a break, the standing time starts over; with _TimeBeforeBreak of 1, stepping
    /// off at 0.8 seconds means a full second is needed again.
    /// </summary>
    private void ReinitalizePlatformTimer()
    {
        _timeSinceLastCall += Time.deltaTime;
        if (_timeSinceLastCall > 0.1f && !_IsBreaking)
        {
            _TimeElapsedOnPlatform = 0f;
        }
    }

    public void HandlePlatformBreaking()
    {
        // Once it breaks on its own, Update counts the time, so standing on it does not count it twice.
        if (!_AutoBreaking) PlatformBreaking();
        // After a first touch, Update keeps calling PlatformBreaking every frame, so the platform
        // goes on to break even if left.
        if (_PlatformAlwaysBreak)
        {
            _AutoBreaking = true;
        }
    }

    private void PlatformBreaking()
    {
        _timeSinceLastCall = 0f;
        if (!_IsBreaking)
        {
            OscillatePlatform();

            _TimeElapsedOnPlatform += Time.deltaTime;

            if (_TimeElapsedOnPlatform >= _TimeBeforeBreak)
            {
                Singleton<SoundManager>.Instance.PlayOneShot(Singleton<SoundManager>.Instance.breakablePlatform, 1f);
                _TimeElapsedOnPlatform = 0f;
                // The coroutine runs up to its first yield at once, so _IsBreaking is already set
                // before this method returns.
                StartCoroutine(BreakAndReassemblePlatform());
                _AutoBreaking = false;
            }
        }
        else
        {
            _TimeElapsedOnPlatform = 0f;
        }
    }

    private void CheckForSpikes(bool pActivateOrDesactivate)
    {
        if (_SpikesOnPlatformList.Count > 0)
        {
            for (int i = 0; i < _SpikesOnPlatformList.Count; i++)
            {
                Transform wSpikeBase = _SpikesOnPlatformList[i].GetChild(0);
                Transform wSpike = _SpikesOnPlatformList[i].GetChild(1);
                wSpikeBase.gameObject.SetActive(pActivateOrDesactivate);
                wSpike.gameObject.GetComponent<BoxCollider2D>().gameObject.SetActive(pActivateOrDesactivate);
                wSpike.transform.GetComponent<SpriteRenderer>().gameObject.SetActive(pActivateOrDesactivate);
            }
        }
    }

    /// <summary>
    /// Sine and cosine of the same phase move the platform on a circle of radius
    /// _BreakOscillationAmplitude around its base position; with frequency 2 one turn takes about
    /// 3.14 seconds.
    /// </summary>
    private void OscillatePlatform()
    {
        // Oscillation vertical et horizontale
        float offsetY = Mathf.Sin(Time.time * _BreakOscillationFrequency) * _BreakOscillationAmplitude;
        float offsetX = Mathf.Cos(Time.time * _BreakOscillationFrequency) * _BreakOscillationAmplitude;

        _DestroyablePlatform.position = _DestroyablePlatformBasePos + new Vector3(offsetX, offsetY, 0);
    }


    private IEnumerator BreakAndReassemblePlatform()
    {
        CheckForSpikes(false);
        _TimeElapsedOnPlatform = 0f;
        _IsBreaking = true;
        // Removes the shake offset so the solid platform reappears exactly where it started.
        _DestroyablePlatform.position = _DestroyablePlatformBasePos;
        _DestroyablePlatform.gameObject.SetActive(false);
        _PhysicDestroyablePlatform.gameObject.SetActive(true);

        // Activation de la physique sur chaque morceau
        foreach (Rigidbody2D wPlatformPart in _PhysicsPartRigidbodies)
        {
            wPlatformPart.bodyType = RigidbodyType2D.Dynamic;
            // Each piece waits its turn, so ten pieces at 0.05 seconds take 0.5 seconds before the
            // reassembly wait begins.
            yield return new WaitForSeconds(_TimeBetweenFallOfPart);
        }

        if (_PlatformWillReassemble)
        {
            // Attendre avant de reassembler la plateforme
            yield return new WaitForSeconds(_TimeBeforeReassemble);

            List<Coroutine> wAllCouroutines = new List<Coroutine>();
            // Reassemble la plateforme en la bougeant vers ses positions de base
            for (int i = 0; i < _PhysicsPartList.Count; i++)
            {
                // All pieces move at once, and each coroutine is awaited in turn, so the swap back
                // happens only after the slowest one has finished.
                wAllCouroutines.Add(StartCoroutine(MovePlatformPart(_PhysicsPartList[i], _PhysicsPartBasePositions[i])));
            }

            // Attendre la fin de toutes les coroutines
            foreach (Coroutine wCoroutine in wAllCouroutines) yield return wCoroutine;
            _DestroyablePlatform.gameObject.SetActive(true);
            _PhysicDestroyablePlatform.gameObject.SetActive(false);
        }

        // Clearing here allows the next break cycle to begin. Spikes come back only with the
        // platform.
        _AutoBreaking = false;
        _IsBreaking = false;
        if (_PlatformWillReassemble) CheckForSpikes(true);
    }

    /// <summary>
    /// Makes the piece kinematic so gravity and collisions stop acting, then eases its position to
    /// the target and its z rotation to 0 over _TimeForReassemble. The last frame can push wT past
    /// 1, which Vector3.Lerp clamps, so the piece ends on target. Pieces stay kinematic until the
    /// next break makes them dynamic.
    /// </summary>
    private IEnumerator MovePlatformPart(Transform pPart, Vector2 pTargetPosition)
    {
        pPart.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

        Vector2 wStartPosition = pPart.position;
        Vector3 wStartRotation = pPart.eulerAngles;
        Vector3 wEndRotation = new Vector3(wStartRotation.x, wStartRotation.y, 0);

        float wElapsedTime = 0f;

        while (wElapsedTime < _TimeForReassemble)
        {
            wElapsedTime += Time.deltaTime;
            float wT = wElapsedTime / _TimeForReassemble;
            pPart.position = Vector3.Lerp(wStartPosition, pTargetPosition, wT);
            pPart.eulerAngles = Vector3.Lerp(wStartRotation, wEndRotation, wT);
            yield return null; // Wait for the next frame
        }
    }
}
