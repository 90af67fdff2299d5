using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class GlobalEvent : MonoBehaviour
{
    [Header("Default Event")]
    public string defaultEventName = "DefaultEvent"; // The event to broadcast by default
    public UnityEvent onDefaultEventTriggered; // UnityEvent to invoke when default event is triggered in the inspector

    public static event Action<string> OnGlobalEvent;

    // Static method to broadcast any event globally
    public static void BroadcastEvent(string eventName)
    {
        if (OnGlobalEvent != null)
        {
            Debug.Log("Broadcasting Global Event: " + eventName);
            OnGlobalEvent(eventName);
        }
    }

    // This method will broadcast the default event
    public void TriggerDefaultEvent()
    {
        BroadcastEvent(defaultEventName); // Broadcast the default event
        onDefaultEventTriggered?.Invoke(); // Trigger the UnityEvent so you can hook up coroutines/actions in the inspector
    }

    // Optionally, use this method to trigger an event with a delay
    public IEnumerator BroadcastDefaultEventWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        TriggerDefaultEvent(); // Call the default event broadcast after the delay
    }

    // You can call this method to test the event broadcasting functionality
    public void TestDefaultEvent()
    {
        TriggerDefaultEvent(); // Broadcasts the default event and triggers the UnityEvent
    }
}
