/*
 * Moves the player back to a checkpoint whenever the OnRespawn event fires, and reports checkpoint
 * state to other code. Awake publishes this instance through the static field and subscribes a
 * stored delegate, which OnDestroy removes again. Respawn first narrows the registered checkpoints
 * to those visited. The serialized mode then decides whether the player goes to the nearest of
 * them or to the one flagged as last.
 */
using System.Collections.Generic;
using BelveNo.Utils;
using UnityEngine;
using UnityEngine.Events;

public class CheckpointHandler : MonoBehaviour
{
    [SerializeField] private RespawnMode SelectedRespawnMode;
    /// <summary>
    /// Set in Awake, so if a scene holds several handlers, this holds the one that woke last.
    /// </summary>
    public static CheckpointHandler currentCheckpointHandler;
    public List<Checkpoint> checkpoints;

    /// <summary>
    /// Kept in a field so OnDestroy can remove the very delegate instance that Awake added; a fresh
    /// lambda would not match it.
    /// </summary>
    private UnityAction _RespawnAction;

    private void Awake()
    {
        currentCheckpointHandler = this;
        _RespawnAction = () => { Respawn(Singleton<Player>.Instance.transform); };
        PersistentSingleton<EventManager>.Instance.AddListener(EventType.OnRespawn, _RespawnAction);
    }

    public void AddCheckpoint(Checkpoint pCheckpoint)
    {
        checkpoints.Add(pCheckpoint);
    }

    private void Respawn(Transform pTransform)
    {
        List<Checkpoint> visitedCheckpoints = checkpoints.FindAll(c => c.VisitedCheckpoint);
        switch (SelectedRespawnMode)
        {
            case RespawnMode.ClosestCheckpoint:
                if (visitedCheckpoints.Count > 0)
                {
                    // Starts from the first visited checkpoint and switches only to a strictly
                    // closer one, so on equal distance the earlier one in the list stays.
                    Checkpoint closestCheckpoint = visitedCheckpoints[0];
                    foreach (Checkpoint checkpoint in visitedCheckpoints)
                    {
                        if (Vector3.Distance(checkpoint.transform.position, pTransform.position) <
                            Vector3.Distance(closestCheckpoint.transform.position, pTransform.position))
                        {
                            closestCheckpoint = checkpoint;
                        }
                    }

                    // Copies only x and y from the checkpoint and keeps the player's own z.
                    pTransform.position = new Vector3(closestCheckpoint.transform.position.x,
                        closestCheckpoint.transform.position.y, pTransform.position.z);
                    Singleton<Player>.Instance.PlayerGravityModeRef.SetNormalGravity();
                }

                break;
            case RespawnMode.LastCheckpoint:
                if (visitedCheckpoints.Count > 0)
                {
                    // Unlike the closest mode, this copies the full position, z included; with no
                    // visited checkpoint the OnLoose event fires instead of a move.
                    pTransform.position = checkpoints.Find(c => c.LastCheckpoint).transform.position;
                    Singleton<Player>.Instance.PlayerGravityModeRef.SetNormalGravity();
                }
                else
                {
                    PersistentSingleton<EventManager>.Instance.TriggerEvent(EventType.OnLoose);
                }

                break;
        }
    }

    /// <summary>
    /// Returns the position of the first checkpoint flagged as last, or Vector3.zero when none is
    /// flagged.
    /// </summary>
    public Vector3 GetLastCheckpointPos()
    {
        for (int i = 0, checkpointsCount = checkpoints.Count; i < checkpointsCount; i++)
        {
            if (checkpoints[i].LastCheckpoint)
            {
                return checkpoints[i].transform.position;
            }
        }

        return Vector3.zero;
    }

    public List<bool> GetCheckpointsStatus()
    {
        List<bool> checkpointsStatus = new List<bool>();

        for (int i = 0, checkpointsCount = checkpoints.Count; i < checkpointsCount; i++)
        {
            checkpointsStatus.Add(checkpoints[i].VisitedCheckpoint);
        }

        return checkpointsStatus;
    }

    private void OnDestroy()
    {
        if (PersistentSingleton<EventManager>.Instance != null)
        {
            PersistentSingleton<EventManager>.Instance.RemoveListener(EventType.OnRespawn, _RespawnAction);
        }
    }
}
