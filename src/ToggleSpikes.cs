/*
 * Raises or lowers a spike each time a double jump is reported. Each toggle flips _IsTrigger,
 * computes a target from the current position and slides there in a coroutine, setting the physics
 * layer when the slide ends. Boss-room spikes register their start state with the boss manager and
 * move in their parent's space.
 */
using System.Collections;
using UnityEngine;
using BelveNo.Utils;
using UnityEngine.Events;
using Managers;

public class ToggleSpikes : MonoBehaviour
{
    [SerializeField] private float _VerticalDistance = 1;
    [SerializeField] private float _TravelTime = 0.3f;
    [SerializeField] public bool _IsTrigger;
    [SerializeField] private bool _InBossRoom;

    private const string DEFAULT_LAYER = "Default";
    private const string KILLZONE_LAYER = "Killzone";

    // Animation Tilt
    private float _ElapsedTime;
    private float _ShakeSpeed = 30f;
    private float _ShakeForce = 0.1f;
    private Vector3 _NextPos;
    private Vector3 _StartPos;
    private Coroutine _CoroutineToggle;

    private void Start()
    {
        // Records the start position, rotation and raised state in the boss manager's lists, then
        // hides its own sprite and shows its first child instead.
        if (_InBossRoom && BossManager.Instance != null)
        {
            BossManager.Instance._BossToggleSpikeList.Add(this);
            BossManager.Instance._BossToggleSpikeStartPosList.Add(transform.position);
            BossManager.Instance._BossToggleSpikeStartRotList.Add(transform.rotation);
            BossManager.Instance._BossToggleSpikeStartBoolList.Add(_IsTrigger);
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            transform.GetChild(0).gameObject.SetActive(true);
        }

        RecalculateNextPos();

        // The same delegate is removed in OnDestroy, so the event stops reaching a destroyed
        // spike.
        if (PersistentSingleton<EventManager>.Instance != null)
        {
            PersistentSingleton<EventManager>.Instance.AddListener(
                EventType.OnDoubleJump,
                StartToggleCoroutine
            );
        }
    }

    private void OnDestroy()
    {
        if (PersistentSingleton<EventManager>.Instance != null)
        {
            PersistentSingleton<EventManager>.Instance.RemoveListener(EventType.OnDoubleJump, StartToggleCoroutine);
        }
    }

    public void StartToggleCoroutine()
    {
        // An inactive object cannot start coroutines, so the whole toggle, including the flip of
        // _IsTrigger, is skipped.
        if (!gameObject.GetComponent<BoxCollider2D>().gameObject.activeInHierarchy)
        {
            return;
        }
        // A toggle during a move stops the old slide, and the new one starts from wherever the
        // spike has got to.
        if (_CoroutineToggle != null) StopCoroutine(_CoroutineToggle);

        _IsTrigger = !_IsTrigger;
        RecalculateNextPos();
        _CoroutineToggle = StartCoroutine(ToggleSpike());
    }

    private void RecalculateNextPos()
    {
        // Boss-room spikes move along the parent's up axis and twice as far: with
        // _VerticalDistance 1 that is 2 units, against 1 unit along the spike's own up elsewhere.
        if (_InBossRoom && transform.parent != null)
        {
            if (!_IsTrigger)
            {
                _NextPos = transform.localPosition - Vector3.up * _VerticalDistance * 2;
            }
            else
            {
                _NextPos = transform.localPosition + Vector3.up * _VerticalDistance * 2;
            }
        }
        else
        {
            if (!_IsTrigger)
            {
                _NextPos = transform.position - transform.up * _VerticalDistance;
            }
            else
            {
                _NextPos = transform.position + transform.up * _VerticalDistance;
            }
        }
    }

    /// <summary>
    /// The layer is set only after the slide, so a rising spike turns deadly on arrival and a
    /// lowering one stays deadly until it is down.
    /// </summary>
    private IEnumerator ToggleSpike()
    {
        // lerp time
        if (_InBossRoom && transform.parent != null)
        {
            Vector3 startLocalPos = transform.localPosition;
            _ElapsedTime = 0;
            while (_ElapsedTime < _TravelTime)
            {
                _ElapsedTime += Time.deltaTime;
                transform.localPosition = Vector3.Lerp(startLocalPos, _NextPos, _ElapsedTime / _TravelTime);
                yield return null;
            }
            transform.localPosition = _NextPos;
        }
        else
        {
            Vector3 startPos = transform.position;

            _ElapsedTime = 0;
            while (_ElapsedTime < _TravelTime)
            {
                _ElapsedTime += Time.deltaTime;
                transform.position = Vector3.Lerp(startPos, _NextPos, _ElapsedTime / _TravelTime);
                yield return null;
            }
            transform.position = _NextPos;
        }

        // change layer
        gameObject.layer = _IsTrigger ? LayerMask.NameToLayer(KILLZONE_LAYER) : LayerMask.NameToLayer(DEFAULT_LAYER);
    }

    /// <summary>
    /// Sets the position from pStartPos rather than the current one, so repeated calls wobble a
    /// lowered spike around pStartPos without drifting.
    /// </summary>
    public void ShakeSpike(Vector3 pStartPos)
    {
        if (_IsTrigger) return;

        transform.position = pStartPos + transform.up * Mathf.Sin(Time.time * _ShakeSpeed) * _ShakeForce;
    }
}
