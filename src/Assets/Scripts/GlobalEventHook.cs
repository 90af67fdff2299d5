using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class GlobalEventHook : MonoBehaviour
{
    [Header("Listening for Event")]
    public string eventNameToListenFor = "DefaultEvent"; // Event to listen for

    [Header("Event to Trigger")]
    public UnityEvent onGlobalEventTriggered; // UnityEvent that can be assigned functions

    [Header("Coroutine for Actions")]
    public UnityEvent onCoroutineTriggered; // UnityEvent to handle actions using a coroutine


    // Subscribe to the global event and handle the global event
    void OnEnable()
    {
        GlobalEvent.OnGlobalEvent += HandleGlobalEvent;
    }

    // Unsubscribe from the global event to avoid memory leaks
    void OnDisable()
    {
        GlobalEvent.OnGlobalEvent -= HandleGlobalEvent;
    }

    // Method that gets called when a global event is triggered
    private void HandleGlobalEvent(string eventName)
    {
        if (eventName == eventNameToListenFor)
        {
            Debug.Log("Global Event Triggered: " + eventName);

            // Trigger UnityEvent functions in the Inspector
            onGlobalEventTriggered?.Invoke();

            // If a coroutine is connected via UnityEvent, handle using a coroutine
            if (onCoroutineTriggered != null)
            {
                StartCoroutine(TriggerCoroutineEvent());
            }
        }
    }

    private IEnumerator TriggerCoroutineEvent()
    {
        yield return null; // Wait a frame

        // Invoke UnityEvent after the coroutine completes
        onCoroutineTriggered?.Invoke();
    }

    // Optional: A public method to trigger the coroutine manually
    public void TriggerManualCoroutine()
    {
        StartCoroutine(TriggerCoroutineEvent());
    }
}
