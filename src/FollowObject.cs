/*
 * Snaps this object's position, z included, to the player's every frame.
 */
using UnityEngine;
using BelveNo.Utils;

public class FollowObject : MonoBehaviour
{
    public void Update()
    {
        transform.position = Player.Instance.transform.position;
    }
}
