/*
 * Slides a wall along x to _FinalXPos once, after its own delay. Every instance joins a static
 * list in Awake, and each Start schedules every listed wall not yet started or pending, so a wall
 * already awake is launched by whichever Start runs first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallCrush : MonoBehaviour
{
    [SerializeField] private float _Delay;
    [SerializeField] private float _TravelTime = 1f;
    [SerializeField] private float _FinalXPos;

    private const string START_CRUSH_FUNC = "StartCrushCoroutine";
    private Coroutine _CoroutineCrush;

    /// <summary>
    /// Static, so it outlives scenes, and OnDestroy removes each wall to keep destroyed walls out
    /// of it.
    /// </summary>
    private static List<WallCrush> _AllCrushWalls = new List<WallCrush>();
    private bool _CrushStarted;

    private Vector3 _InitialPos;
    private Vector3 _FinalPos;
    private float _ElapsedTime;

    private void Awake()
    {
        _AllCrushWalls.Add(this);
        _InitialPos = transform.position;
        _FinalPos = new Vector3(_FinalXPos, _InitialPos.y, _InitialPos.z);
    }

    private void Start()
    {
        LaunchCrush();
    }

    private static void LaunchCrush()
    {
        int wListCount = _AllCrushWalls.Count;
        WallCrush wCrushWall;

        for (int i = 0; i < wListCount; i++)
        {
            wCrushWall = _AllCrushWalls[i];

            // Skipping these prevents a second Invoke for the same wall.
            if (wCrushWall._CrushStarted || wCrushWall.IsInvoking(START_CRUSH_FUNC)) continue;

            wCrushWall.Invoke(START_CRUSH_FUNC, wCrushWall._Delay);
        }
    }

    private void StartCrushCoroutine()
    {      
        _CrushStarted = true;
        _CoroutineCrush = StartCoroutine(CrushCoroutine());
    }

    private IEnumerator CrushCoroutine()
    {
        // _ElapsedTime is never reset, so a wall moves only once, and Vector3.Lerp clamps the last
        // step onto _FinalPos.
        while (_ElapsedTime < _TravelTime)
        {
            _ElapsedTime += Time.deltaTime;
            transform.position = Vector3.Lerp(_InitialPos, _FinalPos, _ElapsedTime / _TravelTime);
            yield return new WaitForEndOfFrame();
        }

        StopCoroutine(_CoroutineCrush);
    }

    public void OnDestroy()
    {
        _AllCrushWalls.Remove(this);
    }
}
