using System.Collections;
using BelveNo.Utils;
using UnityEngine;

/// <summary>
/// Zoom, screen shake and focus on the camera it sits on, all on unscaled time so they still play
/// in slow motion and while time is stopped. Shake and focus move the camera by offsets that they
/// take back, so they add up with whatever else moves it.
/// </summary>
public class CameraManager : Singleton<CameraManager>
{
    #region Variables

    public enum ELerpType
    {
        Default,
        BounceIn,
        Expo
    }

    /// <summary>
    /// The camera's orthographic size at Awake, the zoom to go back to.
    /// </summary>
    public float StartZoom { get; private set; }

    private Camera _Camera;
    private Coroutine _ZoomCoroutine;
    private Coroutine _ShakeCoroutine;
    private Coroutine _FocusCoroutine;
    private Vector3 _ShakeOffset;
    private Vector3 _FocusOffset;

    #endregion

    #region MonoBehaviour Methods

    protected override void Awake()
    {
        base.Awake();
        _Camera = GetComponent<Camera>();
        StartZoom = _Camera.orthographicSize;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Eases the orthographic size from its current value to pZoom over pDuration real seconds.
    /// </summary>
    public void LaunchZoomLerp(ELerpType pType, float pDuration, float pZoom)
    {
        StopRunning(ref _ZoomCoroutine);
        _ZoomCoroutine = StartCoroutine(ZoomLerp(pType, pDuration, pZoom));
    }

    /// <summary>
    /// Each frame offsets the camera by a random direction × pIntensity × pCurve at the elapsed
    /// ratio, then puts it back after pDuration real seconds.
    /// </summary>
    public void LaunchScreenShake(AnimationCurve pCurve, float pIntensity, float pDuration)
    {
        StopRunning(ref _ShakeCoroutine);
        _ShakeCoroutine = StartCoroutine(ScreenShake(pCurve, pIntensity, pDuration));
    }

    /// <summary>
    /// Moves to pTarget and zooms to pZoom over pLerpDuration, holds, then comes back and to
    /// StartZoom, arriving at pDuration. It takes the zoom over from a running zoom lerp.
    /// </summary>
    public void LaunchCameraFocus(ELerpType pType, float pDuration, float pLerpDuration, Vector3 pTarget, float pZoom)
    {
        StopRunning(ref _ZoomCoroutine);
        StopRunning(ref _FocusCoroutine);
        _FocusCoroutine = StartCoroutine(CameraFocus(pType, pDuration, pLerpDuration, pTarget, pZoom));
    }

    #endregion

    #region Coroutines

    private IEnumerator ZoomLerp(ELerpType pType, float pDuration, float pZoom)
    {
        float lFrom = _Camera.orthographicSize;
        float lElapsedTime = 0f;

        while (lElapsedTime < pDuration)
        {
            lElapsedTime += Time.unscaledDeltaTime;
            _Camera.orthographicSize = Ease(pType, lFrom, pZoom, lElapsedTime / pDuration);
            yield return null;
        }

        _Camera.orthographicSize = pZoom;
        _ZoomCoroutine = null;
    }

    private IEnumerator ScreenShake(AnimationCurve pCurve, float pIntensity, float pDuration)
    {
        float lElapsedTime = 0f;

        while (lElapsedTime < pDuration)
        {
            lElapsedTime += Time.unscaledDeltaTime;
            float lStrength = pIntensity * pCurve.Evaluate(Mathf.Clamp01(lElapsedTime / pDuration));
            SetShakeOffset(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * lStrength);
            yield return null;
        }

        SetShakeOffset(Vector3.zero);
        _ShakeCoroutine = null;
    }

    private IEnumerator CameraFocus(ELerpType pType, float pDuration, float pLerpDuration, Vector3 pTarget, float pZoom)
    {
        float lFromZoom = _Camera.orthographicSize;
        // The way back starts pLerpDuration before the end, or right after the way in when the
        // focus is too short to hold.
        float lBackStart = Mathf.Max(pLerpDuration, pDuration - pLerpDuration);
        float lElapsedTime = 0f;

        while (lElapsedTime < pDuration)
        {
            lElapsedTime += Time.unscaledDeltaTime;
            float lWeight;

            if (lElapsedTime < pLerpDuration)
            {
                lWeight = Ease(pType, 0f, 1f, lElapsedTime / pLerpDuration);
                _Camera.orthographicSize = Ease(pType, lFromZoom, pZoom, lElapsedTime / pLerpDuration);
            }
            else if (lElapsedTime < lBackStart)
            {
                lWeight = 1f;
                _Camera.orthographicSize = pZoom;
            }
            else
            {
                float lRatio = (lElapsedTime - lBackStart) / (pDuration - lBackStart);
                lWeight = Ease(pType, 1f, 0f, lRatio);
                _Camera.orthographicSize = Ease(pType, pZoom, StartZoom, lRatio);
            }

            // The base is where the camera would be without the focus, so a moving parent is
            // followed during the hold.
            Vector3 lBase = transform.position - _FocusOffset;
            Vector3 lOffset = (pTarget - lBase) * lWeight;
            lOffset.z = 0f;
            SetFocusOffset(lOffset);
            yield return null;
        }

        SetFocusOffset(Vector3.zero);
        _Camera.orthographicSize = StartZoom;
        _FocusCoroutine = null;
    }

    #endregion

    #region Private Methods

    private void StopRunning(ref Coroutine pCoroutine)
    {
        if (pCoroutine != null)
        {
            StopCoroutine(pCoroutine);
            pCoroutine = null;
        }
    }

    private void SetShakeOffset(Vector3 pOffset)
    {
        transform.position += pOffset - _ShakeOffset;
        _ShakeOffset = pOffset;
    }

    private void SetFocusOffset(Vector3 pOffset)
    {
        transform.position += pOffset - _FocusOffset;
        _FocusOffset = pOffset;
    }

    /// <summary>
    /// Default is linear, BounceIn bounces before arriving, Expo eases in and out exponentially.
    /// </summary>
    private float Ease(ELerpType pType, float pFrom, float pTo, float pT)
    {
        switch (pType)
        {
            case ELerpType.BounceIn:
                return Easing.EaseInBounce(pFrom, pTo, pT);
            case ELerpType.Expo:
                return Easing.EaseInOutExpo(pFrom, pTo, pT);
            default:
                return Easing.Linear(pFrom, pTo, pT);
        }
    }

    #endregion
}
