using System.Collections; // Required for coroutines
using UnityEngine;
using UnityEngine.UI;

public class EmailSpawner : MonoBehaviour
{
    [SerializeField] private int ID = -1;

    public void TriggerSpawnEmail()
    {
        StartCoroutine(SpawnEmail());
    }

    private IEnumerator SpawnEmail()
    {
        ID++;
        string emailObjectName = "Email " + ID;

        // Search for the GameObject in the scene, including hidden ones
        GameObject emailPrefab = FindInChildren(emailObjectName);

        if (emailPrefab != null)
        {
            emailPrefab.SetActive(true);
        }
        else
        {
            Debug.LogWarning("No GameObject found with name: " + emailObjectName);
        }

        yield return null; // Optional wait for a frame
    }

    // Method to search through all GameObjects, including inactive ones
    GameObject FindInChildren(string name)
    {
        GameObject[] allObjects = FindObjectsOfType<GameObject>();
        foreach (GameObject obj in allObjects)
        {
            // If the current object has children, check them
            Transform[] allChildren = obj.GetComponentsInChildren<Transform>(true); // true to include inactive objects
            foreach (Transform child in allChildren)
            {
                if (child.name == name)
                {
                    return child.gameObject; // Return the GameObject if the name matches
                }
            }
        }
        return null; // Return null if no matching object is found
    }
}
