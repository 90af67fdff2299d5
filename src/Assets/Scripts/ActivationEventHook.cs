/*
 * Fires the inspector-wired events each time this component is enabled or disabled, including on
 * GameObject activation.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActivationEventHook : MonoBehaviour
{
    [Header("Events")]
    public UnityEvent onEnabled;
    public UnityEvent onDisabled;

    private void OnEnable()
    {
        onEnabled?.Invoke();
    }

    private void OnDisable()
    {
        onDisabled?.Invoke();
    }
}
