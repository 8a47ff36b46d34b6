/*
 * Counts down from maxTime each frame and shows the remaining whole seconds, rounded up and never
 * below zero, so 2.1 seconds left displays 3.
 */
using UnityEngine;
using UnityEngine.UI;
using BelveNo.Utils;

public class Timer : Singleton<Timer>
{
    [SerializeField]
    private Text _TimerText = default;

    public float time;
    public float maxTime = 999;

    private void Start()
    {
        time = maxTime;
    }

    private void Update()
    {
        time -= Time.deltaTime;

        if (_TimerText != null)
        {
            _TimerText.text = Mathf.Max(0, Mathf.CeilToInt(time)).ToString();
        }

        // Time keeps falling below zero, so OnTimeout runs again on every frame after timeout.
        if (time <= 0)
        {
            OnTimeout();
        }
    }

    private void OnTimeout()
    {
        print("TEMPS ECOULE");
    }
}
