/*
 * Shifts this object 102 units down from its placed position once, when it wakes.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    private const float ANDROID_OFFSET = -102;

    private void Awake()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y + ANDROID_OFFSET, transform.position.z);
    }
}
