using UnityEngine;
using UnityEngine.Events;

public class DestroyObject : MonoBehaviour
{
    [Header("Target Object")]
    public GameObject targetObjectToDestroy; // Default object to destroy (assigned in the inspector)

    [Header("Events")]
    public UnityEvent<GameObject> onDestroyObject; // Event triggered with the destroyed object

    // Method to destroy the default target object
    public void DestroyTarget()
    {
        if (targetObjectToDestroy != null)
        {
            // Trigger event with the target object before destroying it
            onDestroyObject?.Invoke(targetObjectToDestroy);

            Destroy(targetObjectToDestroy); // Destroy the target object assigned in the inspector
        }
        else
        {
            Debug.LogError("No target object specified for destruction.");
        }
    }

    // Method to destroy a specific target object, passed as a parameter (useful for building and external usage)
    public void DestroySpecificTarget(GameObject customTargetObject)
    {
        if (customTargetObject != null)
        {
            // Trigger event with the custom target object before destroying it
            onDestroyObject?.Invoke(customTargetObject);

            Destroy(customTargetObject); // Destroy the custom target object
        }
        else
        {
            Debug.LogError("No custom object specified for destruction.");
        }
    }

    // Alternatively, you can call DestroyTarget() directly from Unity Events using a button
    public void DestroyAssignedObject()
    {
        DestroyTarget(); // This will call the default destroy method
    }
}
