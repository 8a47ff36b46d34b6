/*
 * Moves a platform on every physics step in one of three ways, chosen by PlatformMode: an orbit
 * around a target point, a slide to a target and back, or a ping-pong run along the points of a
 * LineRenderer. Start builds the path and target data. RefreshMode then resets the timer and
 * position, and stores either the motion method or WaitingMode in MovingPlatformAction, which
 * FixedUpdate calls. While CurrentlyWaitPlayer is true the platform holds still; WaitingMode polls
 * the flag and starts motion once the flag is cleared, either from outside or by the start-delay
 * coroutine. A respawn event sends player-waiting platforms back to their start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MovablePlatform : MonoBehaviour
{
    [SerializeField] private PlatformModeList PlatformMode;
    [SerializeField] public bool ShouldWaitPlayer;
    [HideInInspector] public bool CurrentlyWaitPlayer;
    [SerializeField] private bool ShouldWaitOnStart;
    [SerializeField, Range(0.5f, 10f)] private float TimeBeforeLaunch = 2.5f;
    [SerializeField, Range(0.5f, 25f)] private float GoToTime = 5f;

    private float currentTime = 0;

    [SerializeField] private LineRenderer lineRenderer;
    private List<Vector3> PathPoints = new();
    bool IsReversing = false;
    int CurrentPointIndex = 0;
    float CurrentSegmentTimeRatio = 0;
    float CurrentSegmentDistanceRatio;
    Vector3 currentSegment;
    float TotalPathDistance = 0f;
    [SerializeField] Transform TargetTransform;
    Vector3 initialPosition;
    Vector3 targetPosition, Direction;
    Vector3 CurrentPosition, LastPosition;
    /// <summary>
    /// Displacement since LastPosition, divided by the step time. Each mode stores LastPosition
    /// just before it moves, so this reports the motion of the latest step.
    /// </summary>
    public Vector3 Velocity => (transform.position - LastPosition) / Time.deltaTime;
    System.Action MovingPlatformAction;

    void Start()
    {
        Managers.GameManager.Instance.OnSlowMoBoss += ON_BossSlowMo;

        // A player-waiting platform always starts waiting; any other platform waits only when a
        // launch delay is set.
        CurrentlyWaitPlayer = ShouldWaitPlayer;
        if (!ShouldWaitPlayer)
        {
            CurrentlyWaitPlayer = ShouldWaitOnStart;
        }

        if (lineRenderer != null)
        {
            int points = lineRenderer.positionCount;
            for (int i = 0; i < points; i++)
            {
                PathPoints.Add(lineRenderer.GetPosition(i));
            }
            // n points give n-1 segments. RefreshSegmentInfo divides by this total and reads a
            // neighbouring point, so the path needs at least two points.
            for (int i = 0; i < points - 1; i++)
            {
                TotalPathDistance += Vector3.Distance(PathPoints[i], PathPoints[i + 1]);
            }

            CurrentPointIndex = 0;
            RefreshSegmentInfo();
        }
        initialPosition = transform.position;
        LastPosition = transform.position;

        if (TargetTransform != null)
        {
            targetPosition = TargetTransform.position;
            Direction = targetPosition - initialPosition;
        }
        RefreshMode();
        // For FollowPath, RefreshMode has just snapped the platform to the first path point, so
        // the start and last positions are taken again from there. In the other modes the position
        // is unchanged.
        initialPosition = transform.position;
        LastPosition = transform.position;
        if (ShouldWaitOnStart && !ShouldWaitPlayer)
        {
            StartCoroutine(WaitBeforeMove(TimeBeforeLaunch));
        }

        EventManager.Instance.AddListener(EventType.OnRespawn, OnPlayerDeath);
    }

    void Update()
    {
    }
    void FixedUpdate()
    {
        MovingPlatformAction();
    }

    private void ON_BossSlowMo()
    {
    }
    void WaitingMode()
    {
        if (!CurrentlyWaitPlayer)
        {
            RefreshMode();
        }
    }
    void CircularMode()
    {
        // The orbit starts at the angle of initialPosition as seen from targetPosition and
        // advances by the elapsed fraction of GoToTime times a full turn. With GoToTime 5 and
        // currentTime 1.25, the platform is a quarter turn from its start.
        float angle = Mathf.Atan2(initialPosition.y - targetPosition.y, initialPosition.x - targetPosition.x) + (currentTime / GoToTime) * 2 * Mathf.PI;
        float radius = Vector3.Distance(initialPosition, targetPosition);

        float angularMovementX = targetPosition.x + (radius * Mathf.Cos(angle));
        float angularMovementY = targetPosition.y + (radius * Mathf.Sin(angle));

        LastPosition = transform.position;
        transform.position = new Vector3(angularMovementX, angularMovementY, transform.position.z);

        currentTime += Time.deltaTime;
        currentTime = Mathf.Repeat(currentTime, GoToTime);
    }
    void LinearMode()
    {
        LastPosition = transform.position;
        // PingPong maps time to 0..1..0, so the platform goes out to initialPosition + Direction
        // in GoToTime seconds and comes back in as many. With GoToTime 5 and currentTime 7, 1.4
        // maps to 0.6, which is 60% of the way on the return leg.
        transform.position = initialPosition + Direction * Mathf.PingPong(currentTime / GoToTime, 1.0f);
        CurrentPosition = transform.position;
        currentTime += Time.deltaTime;
        // One cycle has two legs, so the timer wraps at GoToTime * 2.
        currentTime = Mathf.Repeat(currentTime, GoToTime * 2);
    }
    void FollowPathMode()
    {
        // Time past a segment's end is dropped when currentTime resets. On the step that switches
        // direction, the platform does not move.
        if (IsReversing)
        {
            if (currentTime > CurrentSegmentTimeRatio)
            {
                currentTime = 0f;
                CurrentPointIndex--;
                if (CurrentPointIndex > 0)
                {
                    RefreshSegmentInfo();
                }
                else
                {
                    IsReversing = false;
                    RefreshSegmentInfo();
                    return;
                }
            }
            LastPosition = transform.position;
            transform.position = Vector3.Lerp(PathPoints[CurrentPointIndex], PathPoints[CurrentPointIndex - 1], currentTime / CurrentSegmentTimeRatio);
        }
        else
        {
            if (currentTime > CurrentSegmentTimeRatio)
            {
                currentTime = 0f;
                CurrentPointIndex++;
                // Once the index reaches the last point, the platform turns round, and the new
                // segment points back toward the previous point.
                if (CurrentPointIndex < PathPoints.Count - 1)
                {
                    RefreshSegmentInfo();
                }
                else
                {
                    IsReversing = true;
                    RefreshSegmentInfo();
                    return;
                }
            }
            LastPosition = transform.position;
            transform.position = Vector3.Lerp(PathPoints[CurrentPointIndex], PathPoints[CurrentPointIndex + 1], currentTime / CurrentSegmentTimeRatio);
        }
        currentTime += Time.deltaTime;
    }
    /// <summary>
    /// Each segment gets a share of GoToTime in proportion to its length, so one pass along the
    /// path takes about GoToTime. For example, segments of 3 and 1 units with GoToTime 5 take 3.75
    /// s and 1.25 s. Going forward the index must stay below Count-1; in reverse it must stay above
    /// 0.
    /// </summary>
    void RefreshSegmentInfo()
    {
        if (IsReversing)
        {
            currentSegment = PathPoints[CurrentPointIndex - 1] - PathPoints[CurrentPointIndex];
        }
        else
        {
            currentSegment = PathPoints[CurrentPointIndex + 1] - PathPoints[CurrentPointIndex];
        }
        CurrentSegmentDistanceRatio = currentSegment.magnitude / TotalPathDistance;
        CurrentSegmentTimeRatio = GoToTime * CurrentSegmentDistanceRatio;
    }
    void RefreshMode()
    {
        // Every mode restarts its timer and snaps to its starting point here, so this call both
        // starts motion and resets it.
        currentTime = 0;
        switch (PlatformMode)
        {
            case PlatformModeList.Circular:
                transform.position = initialPosition;
                if (!CurrentlyWaitPlayer)
                    MovingPlatformAction = CircularMode;
                else
                    MovingPlatformAction = WaitingMode;
                break;
            case PlatformModeList.Linear:
                transform.position = initialPosition;
                if (!CurrentlyWaitPlayer)
                    MovingPlatformAction = LinearMode;
                else
                    MovingPlatformAction = WaitingMode;
                break;
            case PlatformModeList.FollowPath:
                transform.position = PathPoints[0];
                CurrentPointIndex = 0;
                IsReversing = false;
                RefreshSegmentInfo();
                if (!CurrentlyWaitPlayer)
                    MovingPlatformAction = FollowPathMode;
                else
                    MovingPlatformAction = WaitingMode;

                break;
            default:
                break;
        }

    }

    private void OnPlayerDeath()
    {
        // Only player-waiting platforms go back to waiting at their start on respawn; all other
        // platforms keep running.
        if(ShouldWaitPlayer)
        {
            CurrentlyWaitPlayer = ShouldWaitPlayer;
            RefreshMode();
        }

        // Matching LastPosition to the current position keeps any reset snap out of Velocity.
        LastPosition = transform.position;
    }

    IEnumerator WaitBeforeMove(float pDelay)
    {
        yield return new WaitForSeconds(pDelay);
        CurrentlyWaitPlayer = false;
        RefreshMode();
    }

    private void OnDestroy()
    {
        if (EventManager.Instance != null) EventManager.Instance.RemoveListener(EventType.OnRespawn, OnPlayerDeath);
        if (Managers.GameManager.Instance is null) return;
        Managers.GameManager.Instance.OnSlowMoBoss -= ON_BossSlowMo;
    }
}
