using System.Collections;
using UnityEngine;

/// <summary>
/// Turns its sprite white for a short real-time moment when hit, then gives it its colour back.
/// </summary>
public class HitFlash : MonoBehaviour
{
    #region Variables

    [SerializeField] private SpriteRenderer _SpriteRenderer;
    [SerializeField] private float _FlashDuration = 0.1f;

    private Color _BaseColour;
    private Coroutine _FlashCoroutine;

    #endregion

    #region Public Methods

    /// <summary>
    /// A flash during a flash starts the time again and keeps the colour from before the first.
    /// </summary>
    public void Flash()
    {
        if (_FlashCoroutine != null)
        {
            StopCoroutine(_FlashCoroutine);
        }
        else
        {
            _BaseColour = _SpriteRenderer.color;
        }

        _FlashCoroutine = StartCoroutine(FlashCoroutine());
    }

    #endregion

    #region Coroutines

    private IEnumerator FlashCoroutine()
    {
        _SpriteRenderer.color = Color.white;
        // Real time, so the flash also ends while time is slowed or stopped.
        yield return new WaitForSecondsRealtime(_FlashDuration);
        _SpriteRenderer.color = _BaseColour;
        _FlashCoroutine = null;
    }

    #endregion
}
