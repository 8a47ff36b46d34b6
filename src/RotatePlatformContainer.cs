/*
 * At start, registers each child with the boss manager and records its starting position and
 * rotation in lists kept at matching indexes.
 */
using BelveNo.Utils;
using Managers;
using UnityEngine;

public class RotatePlatformContainer : MonoBehaviour
{
    private void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            BossManager.Instance._BossPlatformList.Add(transform.GetChild(i));
            BossManager.Instance._BossPlatformStartPosList.Add(transform.GetChild(i).position);
            BossManager.Instance._BossPlatformStartRotList.Add(transform.GetChild(i).rotation);
        }
    }
}
