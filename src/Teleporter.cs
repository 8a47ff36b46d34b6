using UnityEngine;

/// <summary>
/// Sends the player who walks into it to its destination. PlayerCollision makes sure this happens
/// only once.
/// </summary>
public class Teleporter : MonoBehaviour
{
    [SerializeField] private Transform _Destination;

    /// <summary>
    /// The player's own z is kept, as on a respawn, so its depth never shifts.
    /// </summary>
    public void TeleportPlayer(Player pPlayer)
    {
        pPlayer.transform.position = new Vector3(_Destination.position.x, _Destination.position.y, pPlayer.transform.position.z);
    }
}
