using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class TimerEventHook : MonoBehaviour
{
    [Header("Timer Settings")]
    public float defaultTimerDuration = 5.0f; // Default timer length in seconds
    public bool isLooping = false; // Whether the timer restarts after it completes

    [Header("Timer Events")]
    public UnityEvent onTimerEnded; // Event triggered when the timer ends

    private Coroutine currentTimer;

    // Start the timer with the default duration
    public void StartDefaultTimer()
    {
        StartTimer(defaultTimerDuration); // Use the default timer duration
    }

    // Start the timer with a custom duration (if needed)
    public void StartTimer(float timerDuration)
    {
        if (currentTimer != null)
        {
            StopCoroutine(currentTimer); // Stop any existing timer if running
        }
        currentTimer = StartCoroutine(TimerCoroutine(timerDuration));
    }

    // Stop the currently running timer (if any)
    public void CancelTimer()
    {
        if (currentTimer != null)
        {
            StopCoroutine(currentTimer);
            currentTimer = null;
        }
    }

    // Coroutine that handles the timer logic and triggers events when the timer finishes
    private IEnumerator TimerCoroutine(float duration)
    {
        do
        {
            yield return new WaitForSeconds(duration); // Wait for the timer duration
            onTimerEnded?.Invoke(); // Trigger the event after the timer ends
        }
        while (isLooping); // If looping, the coroutine will repeat
    }
}
