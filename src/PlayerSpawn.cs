/*
 * Moves the player to LevelManager.lastCheckpoint at start unless it is Vector3.zero.
 */
using UnityEngine;

public class PlayerSpawn : MonoBehaviour
{
    private void Start()
    {
        transform.position = Managers.LevelManager.lastCheckpoint != Vector3.zero ? Managers.LevelManager.lastCheckpoint : transform.position;
    }
}
