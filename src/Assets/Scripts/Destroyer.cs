using UnityEngine;

public class Destroyer : MonoBehaviour
{
    // This method can be called from another script
    public void TriggerDestroy()
    {
        Destroy(gameObject);
    }
}
