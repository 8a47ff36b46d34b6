using UnityEngine;

/// <summary>
/// Flashes every active HitFlash on its object and below it at once.
/// </summary>
public class HitFlashManager : MonoBehaviour
{
    public void TriggerAllFlashes()
    {
        HitFlash[] lFlashes = GetComponentsInChildren<HitFlash>();

        for (int i = 0; i < lFlashes.Length; i++)
        {
            lFlashes[i].Flash();
        }
    }
}
