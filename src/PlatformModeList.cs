/*
 * Lists movement modes for platforms; internal, so only this assembly sees it.
 */
using UnityEngine;

internal enum PlatformModeList
{
    Waiting,
    Circular,
    Linear,
    FollowPath
}
