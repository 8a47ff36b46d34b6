/*
 * Names the game events that listeners subscribe to; LevelManager subscribes to
 * OnCheckpointReached and OnWin.
 */
using UnityEngine;
using UnityEngine.Events;

public enum EventType
{
    OnLaunch,
    OnQuit,
    OnRespawn,
    OnDoubleJump,
    OnWallCrushLaunch,
    OnWin,
    OnLoose,
    OnCheckpointReached,
    BossDoor
}
